/*
 * Holds three distinct negative constants, -1, -2 and -3, named after Step, MediumStep and
 * HighStep.
 */
namespace ALMETO.Core {
    public static class StepConstants {

        #region Public Fields

        public const decimal InheritStep = -1m;
        public const decimal InheritMediumStep = -2m;
        public const decimal InheritHighStep = -3m;

        #endregion
    }
}
