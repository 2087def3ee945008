/*
 * Carries out the integral-wall calls that the support page makes through BubbleExchanger: an
 * install check for a package family name, which raises the rewards event when the app is found,
 * and a reward notice, which raises the password event with the page's text.
 */
using SeldaLor.Services.Apis;

namespace SeldaLor.Bubble
{
    internal sealed class IntegralWallHelper
    {
        internal enum IntegralWallOpType
        {
            CheckInstall,
            Reward
        }

        private readonly string _param;

        public IntegralWallHelper(string param, IntegralWallOpType opType)
        {
            _param = param;
        }

        /// <summary>
        /// Returns "1" when the package is installed and "0" otherwise, as the install status is
        /// sent elsewhere.
        /// </summary>
        public string CheckInstall()
        {
            if (!new InstallChecker(null, _param).Check())
                return "0";
            BubbleManager2.FireInstallChangeEvent(_param);
            return "1";
        }

        public void CheckReward()
        {
            BubbleManager2.FirePwChangeEvent(_param);
        }
    }
}
