/*
 * Declares the handler type for data-received events, given the sender and DataRecievedEventArgs.
 */
namespace DevOperate
{
    public delegate void DataRecievedEventHandler(object sender, DataRecievedEventArgs args);
}
