/*
 * Carries an optional decimal value and a dialog flag as one command argument; the two shorter
 * constructors fill the missing part with null or false.
 */
namespace ALMETO.Core {
    public class SetValueCommandParameter {

        #region Public Properties

        public decimal? Value { get; set; }

        public bool OpenDialog { get; set; }

        #endregion

        #region Constructors

        public SetValueCommandParameter(decimal? value, bool openDialog) {
            Value = value;
            OpenDialog = openDialog;
        }
        public SetValueCommandParameter(decimal? value) : this(value, openDialog: false) { }
        public SetValueCommandParameter(bool openDialog) : this(value: default(decimal?), openDialog: openDialog) { }

        #endregion
    }
}
