using System.Reflection;
using DevOperate;

namespace WpfApp.Form.SubForm
{
    /// <summary>The setup guide: the step it is at (a GuideStep, 0 while none runs) and how its steps end.</summary>
    public static class GuidePage
    {
        public static int guideStep;

        /// <summary>A step ended: on success the guide goes on to the next step; modeItem is what the step set.</summary>
        public static void GuideResult(GuideStep step, ResultVal result, PropertyInfo modeItem = null)
        {
            if (result == ResultVal.Success && guideStep == (int)step)
                guideStep = (int)step + 1;
        }
    }
}
