using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Advertise;
using WpfApp.Operation;

namespace DevOperate
{
    /// <summary>
    /// The command dialogs' tools: waiting for the current device's answers to what they send
    /// (WaitDeviceResponse, on the answers WpfApp.DataReceive hands to DevRelatedInfo.Answered), the
    /// waiting form, the texts they show and the conversions they make.
    /// </summary>
    public static class ProTools
    {
        /// <summary>The waits whose waiting form is shown.</summary>
        private static readonly HashSet<object> waitingForms = new HashSet<object>();
        /// <summary>The answer being handed to a wait, and for each answer the parts that ran once for it.</summary>
        [ThreadStatic]
        private static byte[] delivering;
        private static readonly ConditionalWeakTable<byte[], HashSet<FuncModel>> ranOnce = new ConditionalWeakTable<byte[], HashSet<FuncModel>>();

        /// <summary>
        /// Sends (send) to the current device and hands every answer it sends back to a command of
        /// Cmd_Type to onAnswer, with the part it belongs to, its frame and its result, until onAnswer
        /// returns true. Without that within timeout ms (0: the device's Timeout), onAnswer gets model,
        /// no frame and CMD_ERR. onAnswer runs on the caller's thread when that has a
        /// SynchronizationContext (a window's). showWaiting shows the waiting form while the wait lasts,
        /// unless cancel is YES (the user need not wait); with log, a time-out is logged with msg.
        /// </summary>
        public static void WaitDeviceResponse(FuncModel model, bool showWaiting, Func<bool> send, Func<FuncModel, byte[], int, bool> onAnswer, int timeout = 0, bool log = false, string msg = null, Cancel cancel = Cancel.NO)
        {
            DevRelatedInfo rel = Params.Device;
            Action<byte, byte[]> answered = null;
            Action<Func<bool>> deliver = Begin(rel, showWaiting && cancel == Cancel.NO ? (object)model : null, timeout, () => rel.Answered -= answered, () =>
            {
                if (log)
                    Log.Add(msg + ": the device did not answer");
                onAnswer(model, null, (int)Return_ErrCode.CMD_ERR);
            });
            answered = (cmd, data) =>
            {
                if (!Enum.IsDefined(typeof(Cmd_Type), cmd))
                    return;
                byte[] frame = new DataFrame(rel.Equipment, cmd, data).ToBytes();
                deliver(() =>
                {
                    delivering = data;
                    try
                    {
                        return onAnswer(ModelOf((Cmd_Type)cmd), frame, data.Length > 0 ? data[0] : (int)Return_ErrCode.CMD_ERR);
                    }
                    finally
                    {
                        delivering = null;
                    }
                });
            };
            rel.Answered += answered;
            send();
        }

        /// <summary>
        /// Sends (send) to the current device and hands the lock answers (DspEventInterface) to onLock
        /// until the one named model comes; without it within the device's Timeout, onLock gets model
        /// and CMD_ERR.
        /// </summary>
        public static void WaitDeviceResponse(string model, bool showWaiting, Func<bool> send, Action<string, byte> onLock)
        {
            DspEventInterface events = Params.DevCurInfo.DspEventInterface;
            Action<string, byte> locked = null;
            Action<Func<bool>> deliver = Begin(Params.Device, showWaiting ? model : null, 0, () => events.DataReceive_LockEvent -= locked,
                () => onLock(model, (byte)Return_ErrCode.CMD_ERR));
            locked = (key, result) => deliver(() =>
            {
                onLock(key, result);
                return key == model;
            });
            events.DataReceive_LockEvent += locked;
            send();
        }

        /// <summary>
        /// Opens a wait on rel: shows the waiting form for form (unless null) and arms the time-out. The
        /// deliver it returns runs a handling on the caller's context while the wait is open, and ends
        /// the wait when the handling returns true; at the time-out, timedOut runs instead. An ended
        /// wait is unhooked and its waiting form cleared.
        /// </summary>
        private static Action<Func<bool>> Begin(DevRelatedInfo rel, object form, int timeout, Action unhook, Action timedOut)
        {
            SynchronizationContext context = SynchronizationContext.Current;
            object gate = new object();
            bool done = false;
            Timer timer = null;
            Func<bool> end = () =>
            {
                lock (gate)
                {
                    if (done)
                        return false;
                    done = true;
                }
                unhook();
                timer?.Dispose();
                if (form != null)
                    ClearWaitingForm(form);
                return true;
            };
            Action<Action> post = a =>
            {
                if (context != null)
                    context.Post(s => a(), null);
                else
                    a();
            };
            if (form != null)
            {
                lock (waitingForms)
                    waitingForms.Add(form);
                ShowAdvertise.ShowLoadingSaving(form.GetHashCode());
            }
            timer = new Timer(s =>
            {
                if (end())
                    post(timedOut);
            }, null, timeout > 0 ? timeout : rel.Timeout, Timeout.Infinite);
            return handle => post(() =>
            {
                lock (gate)
                {
                    if (done)
                        return;
                }
                if (handle())
                    end();
            });
        }

        /// <summary>The part of the device an answer to cmd belongs to.</summary>
        private static FuncModel ModelOf(Cmd_Type cmd)
        {
            switch (cmd)
            {
                case Cmd_Type.CamPrefix:
                case Cmd_Type.GetCamPrefix:
                case Cmd_Type.CamMotion:
                case Cmd_Type.CamZoom:
                case Cmd_Type.CamFocus:
                case Cmd_Type.CamIris:
                case Cmd_Type.CamArrayPara:
                case Cmd_Type.SendSaveInfo:
                    return FuncModel.CamTrack;
                case Cmd_Type.ChangeMode:
                    return FuncModel.Test48;
                case Cmd_Type.SignalControl:
                    return FuncModel.TestSignal;
                default:
                    return FuncModel.GlobalModel;
            }
        }

        /// <summary>Clears the waiting form shown for key; the form goes when no wait shows it any more.</summary>
        public static void ClearWaitingForm(object key)
        {
            bool last;
            lock (waitingForms)
            {
                if (!waitingForms.Remove(key))
                    return;
                last = waitingForms.Count == 0;
            }
            if (last)
                ShowAdvertise.HideLoadingSaving();
        }

        /// <summary>
        /// True the first time model asks while an answer is handed to the waits, false when another
        /// wait's handling of that same answer asked before (every open wait gets every answer).
        /// </summary>
        public static bool RunOneTime(FuncModel model)
        {
            if (delivering == null)
                return true;
            HashSet<FuncModel> models = ranOnce.GetOrCreateValue(delivering);
            lock (models)
                return models.Add(model);
        }

        /// <summary>The dialogs' text of key (group 1.14 of the language table).</summary>
        public static string GetLangByKey(string key)
        {
            return new MultiLang().getByKeyV2("1.14", key);
        }

        /// <summary>The text that says two entries differ.</summary>
        public static string GetDifStr()
        {
            return GetLangByKey("Different");
        }

        /// <summary>A password as a device takes it: its first four characters, a byte each (padded with 0).</summary>
        public static byte[] FourCharTransByte(string password)
        {
            byte[] pwd = new byte[4];
            byte[] text = Encoding.ASCII.GetBytes(password ?? "");
            Array.Copy(text, pwd, Math.Min(text.Length, pwd.Length));
            return pwd;
        }

        /// <summary>The state of the current device's event id (an EventName, or ProSwitch.signal); false until one is set.</summary>
        public static bool GetEventStatus(short id)
        {
            Dictionary<short, bool> status = Params.DevCurInfo.EventStatus;
            bool on;
            lock (status)
                return status.TryGetValue(id, out on) && on;
        }

        public static void SetEventStatus(short id, bool on)
        {
            Dictionary<short, bool> status = Params.DevCurInfo.EventStatus;
            lock (status)
                status[id] = on;
        }

        /// <summary>The video wall's partitions that have a name (Key: the partition's channel, from 0); op is what is to be done to them.</summary>
        public static List<Param> CreateVWNameAndMute(DevMess info, OperateType op)
        {
            List<Param> partitions = new List<Param>();
            for (int i = 0; i < info.PartitionInputIndexs.Length; i++)
                if (!string.IsNullOrEmpty(info.VideoWallNameList[i]))
                    partitions.Add(new Param(i.ToString(), 0));
            return partitions;
        }

        /// <summary>The video wall's partitions op concerns (Key: the partition's channel): to open, those showing an input; to close, all.</summary>
        public static List<Param> CreateVWOut(DevMess info, OperateType op)
        {
            List<Param> partitions = new List<Param>();
            for (int i = 0; i < info.PartitionInputIndexs.Length; i++)
                if (op == OperateType.Close || info.PartitionInputIndexs[i] != 0xFF)
                    partitions.Add(new Param(i.ToString(), 0));
            return partitions;
        }

        /// <summary>Each channel once for each attribute: Key the channel, Value the attribute (the send index).</summary>
        public static List<Param> Combine1toN(this List<Param> channels, byte[] attributes)
        {
            List<Param> pairs = new List<Param>();
            foreach (Param channel in channels)
                foreach (byte attribute in attributes)
                    pairs.Add(new Param(channel.Key, attribute));
            return pairs;
        }
    }
}
