using System.Windows.Input;

namespace ALMETO.Core
{
    /// <summary>
    /// Adds command bindings on top of IEditableObject so views can drive the edit cycle.
    /// </summary>
    internal interface IEditableViewModel : System.ComponentModel.IEditableObject
    {
        /// <summary>
        /// True between BeginEdit and EndEdit or CancelEdit.
        /// </summary>
        bool IsInEditMode { get; }

        /// <summary>
        /// Coloca o item em modo de edição ou executa operação de IEditableObject.BeginEdit()
        /// </summary>
        ICommand BeginEditCommand { get; }

        ICommand CancelEditCommand { get; }

        ICommand EndEditCommand { get; }

    }
}
