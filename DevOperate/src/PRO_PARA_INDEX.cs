/*
 * Each member's value, counting from 0, is that parameter's index on the device, so inserting a
 * member shifts every later index.
 */
namespace DevOperate
{
    /// <summary>The parameters of a channel, by their index on the device.</summary>
    public enum PRO_PARA_INDEX : uint
    {
        ChannelName,
        ChannelPolar,
        ParamCompLow,
        ParamCompMid,
        ParamCompAttack,
        ParamCompRelease,
        /// <summary>
        /// Each EQ band takes two indexes, frequency then gain: band 2's frequency is 10.
        /// </summary>
        ParamEQBand0F,
        ParamEQBand0G,
        ParamEQBand1F,
        ParamEQBand1G,
        ParamEQBand2F,
        ParamEQBand2G,
        ParamEQBand3F,
        ParamEQBand3G,
        ParamEQBand4F,
        ParamEQBand4G,
        EchoReverb,
        EchoTimeStretch,
        EchoPitch,
        EchoMix,
        MicNoiseGateEnable,
        MicNoiseGateThreshold,
        MicNoiseGateHold
    }
}
