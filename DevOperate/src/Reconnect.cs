/*
 * Declares a callback type that takes one string key and returns nothing.
 */
namespace DevOperate
{
    public delegate void Reconnect(string key);
}
