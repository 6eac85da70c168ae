using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WpfApp;
using WpfApp.Operation;

namespace DevOperate
{
    /// <summary>
    /// What the connection, camera, channel-copy and preset dialogs send. A packet is a command code
    /// and its data (DataCamera, LinkCopyPack); it goes to the device as a DataFrame through the
    /// device's own link. A preset goes as its parameters (DevMess.SetParam).
    /// </summary>
    public static class CTcpPacket
    {
        /// <summary>How the devices keep their presets.</summary>
        public static VideoOption.ProtocolType ProtocolKind;

        /// <summary>Sends packet to the device at equipment.</summary>
        public static void SinglePackSend(byte[] packet, string equipment)
        {
            DevDataOpr.Instance.FindByKey(equipment)?.Send(packet[0], UdpSend.GetByteData(packet, 1, packet.Length - 1));
        }

        /// <summary>
        /// Sends data to the device at equipment: a packet, which the device acknowledges (one that is
        /// not answered within the device's time-out is acknowledged to DataReceive.RecAckEvents with
        /// DataTimeOut.ErrTimeOut); a preset as { PresentDefineAndChecked, the DevMess whose preset it
        /// is }; or the chosen presets of the PresentImportDev list that are for equipment.
        /// </summary>
        public static async void NormalSend(string equipment, object data)
        {
            DevRelatedInfo rel = DevDataOpr.Instance.FindByKey(equipment);
            if (rel == null)
                return;
            byte[] packet = data as byte[];
            ArrayList preset = data as ArrayList;
            if (packet != null)
            {
                if (await rel.Request(packet[0], UdpSend.GetByteData(packet, 1, packet.Length - 1)) == null)
                    DataReceive.Instance.OnRecAck(rel.DevGuid, DataTimeOut.ErrTimeOut);
            }
            else if (preset != null)
                SendPreset(rel, (DevMess)preset[1], (PresentDefineAndChecked)preset[0]);
            else
                foreach (PresentImportDev imp in ((IEnumerable<PresentImportDev>)data).Where(d => d.Equipment == equipment))
                    foreach (PresentDefineAndChecked define in imp.DefineGuids.Where(d => d.IsChecked))
                        SendPreset(rel, DataAccess.Instance.GetDevMess(imp.DevGuid), define);
        }

        /// <summary>Sends data (as NormalSend does) to each device of fac, one after the other, as a serial link takes it; owner is the window that waits.</summary>
        public static void SendPresentFirst(object data, WpfApp.DevFactory fac, object owner)
        {
            foreach (PresentImportDev imp in fac.Details)
                NormalSend(imp.Equipment, data);
        }

        /// <summary>Sends the preset define of mess to its device, as a serial link takes it; owner is the window that waits.</summary>
        public static void SendFIRFirst(PresentDefineAndChecked define, DevMess mess, object owner)
        {
            NormalSend(mess.RelatedInfo.Equipment, new ArrayList { define, mess });
        }

        /// <summary>Uses preset (its number) of rel: sends its parameters to the device, and it is the one in use. channel is the device channel whose presets are loaded.</summary>
        public static void SendPGBySingle(int preset, DevRelatedInfo rel, uint channel)
        {
            rel.DevMess.CurrentChannel = preset - 1;
            SendPreset(rel, rel.DevMess, new PresentDefineAndChecked { Guid = preset.ToString() });
        }

        /// <summary>Deletes the current device's preset whose id is id from the PC.</summary>
        public static void SendPGVerticalDel(string id)
        {
            DevRelatedInfo rel = DevDataOpr.Instance.CurRelatedInfo;
            int preset = int.Parse(id);
            rel.DevMess.Presets &= ~(1u << (preset - 1));
            rel.DevMess.PresentSendCodeDic.Remove(preset);
            rel.DevMess.PresentMess.Passwords.Remove(preset - 1);
            DevMessData.Write(rel, rel.Channel);
        }

        /// <summary>Drops the frames still waiting to go out on the links.</summary>
        public static void ClearSingleQueue()
        {
            lock (UdpSend.DevFrameList)
                foreach (Queue<DataFrame> queue in UdpSend.DevFrameList.Values)
                    queue.Clear();
        }

        private static void SendPreset(DevRelatedInfo to, DevMess from, PresentDefineAndChecked define)
        {
            int preset;
            Dictionary<string, uint> values;
            if (from == null || !int.TryParse(define.Guid, out preset) || !from.PresentSendCodeDic.TryGetValue(preset, out values))
                return;
            foreach (KeyValuePair<string, uint> p in values)
                to.DevMess.SetParam(new Param(p.Key, p.Value), true);
        }
    }
}
