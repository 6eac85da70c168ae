/*
 * Declares the handler type for data-send events, which pass plain EventArgs with no payload.
 */
using System;

namespace DevOperate
{
    public delegate void DataSendEventHandler(object sender, EventArgs args);
}
