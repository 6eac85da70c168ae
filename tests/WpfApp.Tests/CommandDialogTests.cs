using System;
using DevOperate;
using WpfApp.Operation;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>The camera, test-signal and lock dialogs' commands: CmdSetBy, SendData, the device stand-in, DataReceive and WaitDeviceResponse.</summary>
    public class CommandDialogTests : StandInTest
    {

        private static DevCommand Command(CmdType type, Cmd_Type cmd)
        {
            // DevCmdMng is indexed by CmdType, and that value also picks the table: SetCmd, QryCmd
            // and ModeCmd each have their own set, and any other type falls to AppCmdSet, which
            // Cmd_Type then indexes.
            CmdMng mng = Params.DevSet.DevCmdMng[(int)type];
            return (type == CmdType.SetCmd ? mng.SetCmdSet : type == CmdType.QryCmd ? mng.QryCmdSet : type == CmdType.ModeCmd ? mng.ModeCmdSet : mng.AppCmdSet)[(int)cmd];
        }

        /// <summary>Sends one frame and waits as the dialogs do; the first answer to its command, or the time-out's call.</summary>
        private static Tuple<FuncModel, byte[], int> Send(FuncModel model, DataFrame command)
        {
            Tuple<FuncModel, byte[], int> got = null;
            ProTools.WaitDeviceResponse(model, false, () => Params.Device.SendData(command), (key, da, value) =>
            {
                // A null da is the time-out's call and is taken as the answer. An answer whose
                // byte 3 is not this frame's Cmd belongs to another command, so it is refused and
                // got stays null.
                if (da != null && da[3] != command.Cmd)
                    return false;
                got = Tuple.Create(key, da, value);
                return true;
            });
            // The answer is stored by the callback, so WaitFor polls until it has been set.
            WaitFor(() => got != null);
            return got;
        }

        [Fact]
        public void CameraMoveReachesTheDeviceAndItsAnswerTheCallback()
        {
            WhatCam camera = new WhatCam { CamPortAndAddr = (2 << 4) | 1 };
            DataFrame left = Command(CmdType.SetCmd, Cmd_Type.CamMotion).CmdSetBy(null, new Connector { Operate = (byte)CamMotion.Left }, camera);
            Tuple<FuncModel, byte[], int> answer = Send(FuncModel.CamTrack, left);
            Assert.Equal(FuncModel.CamTrack, answer.Item1);
            Assert.Equal((int)Return_ErrCode.SUCCESS, answer.Item3);
            Assert.Equal((byte)CamMotion.Left, stub.CamMoves[DataFrame.CmdCamMotion + "/33"]);

            // The test sends Operate 7 on the zoom command and expects CMD_ERR as the answer.
            DataFrame unknown = Command(CmdType.SetCmd, Cmd_Type.CamZoom).CmdSetBy(null, new Connector { Operate = 7 }, camera);
            Assert.Equal((int)Return_ErrCode.CMD_ERR, Send(FuncModel.CamTrack, unknown).Item3);
        }

        [Fact]
        public void CameraSettingsWrittenAndSavedAsPresetReadBackIntoCamSet()
        {
            WhatCamTrack track = new WhatCamTrack { Port = 1, CamAddress = 2, Speed = 3, MicArrayNum = 4, Interval = 1000, Duration = 2500, effectiveTime = 9 };
            Connector con = new Connector(unchecked((byte)ConnectorStatus.CamTracking)) { Operate = (byte)MixMatrixOperate.ChangeMode };
            // Writes the tracking parameters, then saves them as preset 2 (Operate 0); both
            // answers must carry 0.
            Assert.Equal(0, Send(FuncModel.CamTrack, Command(CmdType.SetCmd, Cmd_Type.CamArrayPara).CmdSetBy(new Dev(), consID: con, whatsID: track)).Item3);
            Assert.Equal(0, Send(FuncModel.CamTrack, Command(CmdType.SetCmd, Cmd_Type.CamPrefix).CmdSetBy(null, new Connector { Operate = 0 }, new WhatCamPreset { PrefixValue = 2 })).Item3);

            Dev dev = new Dev();
            // The query carries the password bytes of rel.DevMess.DeviceLock, unlike the writes
            // above, which passed a new Dev or null.
            dev.SetByteArray(Hex.RetBytes(rel.DevMess.DeviceLock.Pwd));
            // The answer's value is not checked. The query matters because its answer fills
            // rel.DevMess.CamSet, which is compared in order: prefix 2, then port, address, speed,
            // mic array, interval, duration and effective time from track.
            Send(FuncModel.CamTrack, Command(CmdType.QryCmd, Cmd_Type.GetCamPrefix).CmdSetBy(dev, consID: new Connector()));
            CamSet cam = rel.DevMess.CamSet;
            Assert.Equal(new object[] { 2, 1, 2, 3, 4, 1000, 2500, 9 },
                new object[] { (int)cam.Prefix, (int)cam.serialPort, cam.CamAddress, (int)cam.Speed, (int)cam.micArrayNum, cam.Interval, cam.Duration, (int)cam.effectiveTime });

            // a preset that was never saved cannot be used
            Assert.Equal(1, Send(FuncModel.CamTrack, Command(CmdType.SetCmd, Cmd_Type.CamPrefix).CmdSetBy(null, new Connector { Operate = 1 }, new WhatCamPreset { PrefixValue = 5 })).Item3);
        }

        [Fact]
        public void SourceIsRoutedToAChannelAndARefusedRouteComesBackAsCmdErr()
        {
            DataFrame route = Command(CmdType.SetCmd, Cmd_Type.SourceIn_Out).CmdSetBy(con: new Connector((byte)ConType.LocalPort, 3) { OperateCh = 1 });
            Tuple<FuncModel, byte[], int> answer = Send(FuncModel.GlobalModel, route);
            Assert.Equal((int)Return_ErrCode.SUCCESS, answer.Item3);
            Assert.Equal(3, stub.Routes[1]);
            Assert.Equal(3u, rel.DevMess.InSourceChans[1]);

            // the "none" source (65279) goes out as source 0, which no device has
            DataFrame none = Command(CmdType.SetCmd, Cmd_Type.SourceIn_Out).CmdSetBy(con: new Connector((byte)ConType.LocalPort, unchecked((byte)(65279 + 1))) { OperateCh = 1 });
            // 65279 + 1 = 65280, and its low byte is 0, so the frame asks for source 0. The route
            // is refused and channel 1 keeps source 3.
            Assert.Equal(Return_ErrCode.CMD_ERR, (Return_ErrCode)Send(FuncModel.GlobalModel, none).Item3);
            Assert.Equal(3, stub.Routes[1]);
        }

        [Fact]
        public void EveryOpenWaitGetsTheAnswerButOnlyOneRunsOnceForIt()
        {
            DataFrame levels = Command(CmdType.SetCmd, Cmd_Type.SetHundredOtherSet).CmdSetBy(whatsID: new WhatHundredOtherSet { WhiteLevel = 10, PinkLevel = 20, SinLevel = 30, SinFre = 40 });
            int answered = 0, ran = 0;
            // One callback serves both waits. RunOneTime lets only one of its two calls for the
            // same answer count in ran, and Interlocked keeps calls that overlap from losing
            // counts.
            Func<FuncModel, byte[], int, bool> onAnswer = (key, da, value) =>
            {
                if (da == null || da[3] != levels.Cmd)
                    return false;
                if (ProTools.RunOneTime(FuncModel.GlobalModel))
                    System.Threading.Interlocked.Increment(ref ran);
                System.Threading.Interlocked.Increment(ref answered);
                return true;
            };
            // The first wait sends nothing (its send just returns true) and only listens; the
            // second sends the frame. The single answer therefore reaches both, which makes
            // answered 2.
            ProTools.WaitDeviceResponse(FuncModel.GlobalModel, false, () => true, onAnswer);
            ProTools.WaitDeviceResponse(FuncModel.GlobalModel, false, () => Params.Device.SendData(levels), onAnswer);
            WaitFor(() => answered == 2);
            Assert.Equal(1, ran);
            Assert.Equal(new byte[] { 10, 20, 30, 40 }, stub.SignalLevels);
        }

        [Fact]
        public void PanelLockIsKeptOnceTheDeviceConfirmsItAndAWrongPasswordDoesNotUnlock()
        {
            ProPresetLockParam lockParam = rel.DevMess.ProPresetLock[0];
            byte[] pwd = ProTools.FourCharTransByte("1234");
            DataFrame press = Command(CmdType.AppCmd, Cmd_Type.SendPressLock).CmdSetBy(null, new Who().SetByteArray(pwd), new Connector { Operate = (byte)ProLock.Route }, new WhatPressLock { LockRoute = true, Text = "desk" });
            byte? confirmed = null;
            // This overload's callback gets the model and a result byte. Answers for other models
            // are ignored.
            ProTools.WaitDeviceResponse(lockParam.Model, false, () => Params.Device.SendData(press), (key, result) =>
            {
                if (key != lockParam.Model)
                    return;
                // as FrmSaveLock: the lock is kept only when the device confirmed it
                if (result == 0)
                {
                    lockParam.Pwd = pwd;
                    DevInfoService.UpdateAppLockParamInfo(DevInfoService.LocalRelatedName, 0, lockParam);
                    DevInfoService.UpdateLockStatus(result);
                }
                confirmed = result;
            });
            WaitFor(() => confirmed != null);
            Assert.Equal((byte?)0, confirmed);
            Assert.True(rel.hasAppLock);
            Assert.Equal("desk", stub.PanelText);

            byte? unlocked = null;
            // "9999" must be refused with CMD_ERR. "1234", the password the lock was sent with,
            // must succeed.
            rel.DevMess.DspEventInterface.DataReceive_LockEvent += (key, result) => unlocked = result;
            rel.DevMess.SendLock(new ProPresetLockParam { Password = "9999" });
            WaitFor(() => unlocked != null);
            Assert.Equal((byte)Return_ErrCode.CMD_ERR, unlocked);
            // Cleared so that the next WaitFor waits for the new answer, not the refusal already
            // seen.
            unlocked = null;
            rel.DevMess.SendLock(new ProPresetLockParam { Password = "1234" });
            WaitFor(() => unlocked != null);
            Assert.Equal((byte)Return_ErrCode.SUCCESS, unlocked);
        }

        [Fact]
        public void ChannelLockAndChannelPresetLockRefuseAWrongPasswordAndOpenWithTheRightOne()
        {
            ProEQLock channel = rel.DevMess.ChannelLock;
            ChannelPreset preset = rel.DevMess.ChannelPresetLock;
            byte? answer = null;
            rel.DevMess.DspEventInterface.DataReceive_LockEvent += (key, result) => answer = result;
            Func<Action, byte?> send = command =>
            {
                // Each command starts with answer cleared, so the helper returns this command's
                // answer and not the one before.
                answer = null;
                command();
                WaitFor(() => answer != null);
                return answer;
            };
            // as FrmChannelLock's OK: the device's own lock keeps the password's hash, the device is locked with it
            channel.ProtectPwd = Word.Encryptor.Encrypt("channel");
            // Each lock keeps its own encrypted password, and each Lock call must answer SUCCESS.
            Assert.Equal((byte)Return_ErrCode.SUCCESS, send(() => rel.DevMess.Lock(channel)));
            preset.ProtectPwd = Word.Encryptor.Encrypt("preset");
            Assert.Equal((byte)Return_ErrCode.SUCCESS, send(() => rel.DevMess.Lock(preset)));

            // as FrmSaveUnLock's OK: the password typed goes to the device, which checks it against the lock's
            Assert.Equal((byte)Return_ErrCode.CMD_ERR, send(() => { channel.Password = "preset"; rel.DevMess.SendLock(channel); }));
            // Each lock accepts only its own password: "preset" fails on the channel lock and
            // "channel" fails on the preset lock.
            Assert.Equal((byte)Return_ErrCode.SUCCESS, send(() => { channel.Password = "channel"; rel.DevMess.SendLock(channel); }));
            Assert.Equal((byte)Return_ErrCode.CMD_ERR, send(() => { preset.Password = "channel"; rel.DevMess.SendLock(preset); }));
            Assert.Equal((byte)Return_ErrCode.SUCCESS, send(() => { preset.Password = "preset"; rel.DevMess.SendLock(preset); }));
        }

        [Fact]
        public void WaitOnASilentDeviceEndsWithCmdErrAtTheTimeOut()
        {
            stub.Silent = true;
            rel.Timeout = 200;
            DataFrame preset = Command(CmdType.SetCmd, Cmd_Type.CamPrefix).CmdSetBy(null, new Connector { Operate = 0 }, new WhatCamPreset { PrefixValue = 1 });
            int calls = 0;
            Tuple<FuncModel, byte[], int> answer = null;
            ProTools.WaitDeviceResponse(FuncModel.CamTrack, false, () => Params.Device.SendData(preset), (key, da, value) =>
            {
                calls++;
                answer = Tuple.Create(key, da, value);
                return false;
            });
            WaitFor(() => answer != null);
            Assert.Equal(Tuple.Create(FuncModel.CamTrack, (byte[])null, (int)Return_ErrCode.CMD_ERR), answer);
            Assert.Equal(1, calls);
            Assert.Empty(stub.CamPresets);
        }
    }
}
