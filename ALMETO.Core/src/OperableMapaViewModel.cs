using Almeto.Mvvm;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using MathHelpers;

namespace ALMETO.Core
{
    /// <summary>
    /// Generic viewmodel to allow operations on a Cal/Map data structure.
    /// </summary>
    /// <typeparam name="TData">The type containing the data in this Cal/Map structure.</typeparam>
    /// <typeparam name="TCarga">The Load type in this Cal/Map structure.</typeparam>
    /// <typeparam name="TLinha">The Row type in this Cal/Map structure.</typeparam>
    public partial class OperableMapaViewModel<TData, TCarga, TLinha> : MapaViewModel<TData, TCarga, TLinha>
        where TData : ModelBase, IOperable, new()
        where TCarga : ModelBase, new()
        where TLinha : ModelBase, new()
    {
        #region ---------- Construtor ----------

        /// <summary>
        /// Creates a new instance of <see cref="OperableMapaViewModel{TData, TCarga, TLinha}"/>.
        /// </summary>
        public OperableMapaViewModel()
        {
            Construct();
        }

        /// <summary>
        /// Creates a new instance of <see cref="OperableMapaViewModel{TData, TCarga, TLinha}"/>.
        /// </summary>
        /// <param name="mapa">The Cal/Map structure for this viewmodel.</param>
        public OperableMapaViewModel(IMapa<TData, TCarga, TLinha> mapa)
            : base(mapa)
        {
            Construct();
        }

        /// <summary>
        /// Helper method to initialize some properties in the construction of this viewmodel.
        /// </summary>
        private void Construct()
        {
            // Commands
            SetValueCommand = new DelegateCommand<SetValueCommandParameter>(SetValue, n => CanOperate());
            SetMultiValueCommand = new DelegateCommand<decimal[,]>(SetMultiValue, n => CanOperate());
            IncrementCommand = new DelegateCommand<decimal?>(Increment, n => CanOperate());
            DecrementCommand = new DelegateCommand<decimal?>(Decrement, n => CanOperate());
            MaximizeCommand = new DelegateCommand(Maximize, CanOperate);
            MinimizeCommand = new DelegateCommand(Minimize, CanOperate);
            AddPercentageCommand = new DelegateCommand<decimal?>(AddPercentage, CanAddPercentage);
            FillColumnCommand = new DelegateCommand(FillColumn, CanFillColumn);
            FillLineCommand = new DelegateCommand(FillLine, CanFillLine);
            InterpolateCommand = new DelegateCommand<InterpolationArgs>(Interpolate, CanInterpolate);
            // No CanExecute is given, so Restore is always enabled.
            RestoreCommand = new DelegateCommand(Restore);

            // Interaction Requests
            EnterNumber = new InteractionRequest<NumberInputViewModel>();
            AddPercentageInteractionRequest = new InteractionRequest<NumberInputViewModel>();
            InterpolateInteractionRequest = new InteractionRequest<ModelConfirmationPopupWindowNotification<InterpolationArgs>>();

            // Popups titles
            SetValuePopupTitle = "Novo Valor";
            AddPercentagePopupTitle = "Porcentagem";
            InterpolatePopupTitle = "Interpolar";
        }

        #endregion

        #region ---------- Comandos ----------

        #region ---------- SetValue ----------

        /// <summary>
        /// Gets or sets this <see cref="OperableMapaViewModel{TData, TCarga, TLinha}"/> popup
        /// title for the SetValue command.
        /// </summary>
        public string SetValuePopupTitle { get; set; }

        /// <summary>
        /// Gets the command to set values on the selected cells.
        /// </summary>
        public DelegateCommand<SetValueCommandParameter> SetValueCommand { get; private set; }

        /// <summary>
        /// Helper method to execute the command to set a value to the selected
        /// cells.
        /// </summary>
        /// <param name="parameter">The parameter of the command.</param>
        private void SetValue(SetValueCommandParameter parameter)
        {
            // A null parameter is replaced by a default one built with true, so the checks below
            // never dereference null.
            if (parameter == null)
                parameter = new SetValueCommandParameter(true);

            // A value is applied directly only when one is given and no dialog is asked for; in
            // every other case the user is prompted.
            if (parameter.Value.HasValue && !parameter.OpenDialog)
            {
                // Tracking is off during the bulk write so each cell's change does not trigger its
                // own max/min rescan; re-enabling it runs a single AnalyzeAllValues over the whole
                // table.
                DisableMaxAndMinVerification();
                SelectedCells.ForEach(n => OnSetValue(n, parameter.Value.Value));
                EnableMaxAndMinVerification();
            }
            else
            {
                // Any given value is passed on as the dialog's initial value; the result is
                // applied in OnEnterNumberResult.
                EnterNumber.Raise(new NumberInputViewModel { Title = SetValuePopupTitle, Value = parameter.Value }, OnEnterNumberResult);
            }
        }

        /// <summary>
        /// Helper method to set a value on the specified cell.
        /// Performs a caution operation that consider max and min boundaries.
        /// </summary>
        /// <param name="cell">The cell to set.</param>
        /// <param name="value">The value to set.</param>
        protected void OnSetValue(MapaItemViewModel<TData, TCarga, TLinha> cell, decimal value)
        {
            OnSetValue(cell.ModelObject, value);
        }

        /// <summary>
        /// Setting one value to the modelobject.
        /// </summary>
        /// <param name="item">The modelobject.</param>
        /// <param name="value">The value.</param>
        protected void OnSetValue(TData item, decimal value)
        {
            // Clamps to the cell's own bounds. With Minimo 0 and Maximo 100, 120 is stored as 100,
            // -5 as 0 and 40 as 40.
            if (value <= item.Maximo && value >= item.Minimo)
                item.Value = value;
            else if (value > item.Maximo)
                item.Value = item.Maximo;
            else
                item.Value = item.Minimo;
        }

        #endregion

        #region ---------- EnterNumber ----------

        /// <summary>
        /// Occurs when the ui must prompt the user to enter a number.
        /// Its default behaviour is to show a modal window asking for a number, but
        /// it can be altered by the ui.
        /// </summary>
        public InteractionRequest<NumberInputViewModel> EnterNumber { get; private set; }

        /// <summary>
        /// Occurs when the popup to set value gives an answer.
        /// </summary>
        /// <param name="vm">The view-model of the popup.</param>
        protected virtual void OnEnterNumberResult(NumberInputViewModel vm)
        {
            // A null Value means no number came back from the prompt, so no cell is changed.
            if (vm.Value != null)
            {
                DisableMaxAndMinVerification();
                SelectedCells.ForEach(n => OnSetValue(n, vm.Value.Value));
                EnableMaxAndMinVerification();
            }
        }

        #endregion

        #region ---------- SetMultiValue ----------

        /// <summary>
        /// Gets the command to set values on multiple cells.
        /// </summary>
        public DelegateCommand<decimal[,]> SetMultiValueCommand { get; private set; }

        /// <summary>
        /// Helper method for the command which sets values on multiple cells.
        /// </summary>
        /// <param name="values">Values to be setted.</param>
        private void SetMultiValue(decimal[,] values)
        {
            // The first selected cell is the top-left anchor of the paste; its row and load decide
            // where values[0,0] lands.
            var first = SelectedCells.First();
            var firstCarga = first.Carga;
            var firstLinha = first.Linha;

            // A null or empty array returns before tracking is disabled, so no rescan runs.
            if (values == null)
                return;

            var numLinhas = values.GetLength(0);
            var numCargas = values.GetLength(1);

            if (numLinhas == 0 || numCargas == 0)
                return;

            // Row and column are found by reference equality with the anchor's model objects, then
            // turned into positions.
            var linhaIdx = Linhas.IndexOf(Linhas.First(n => n.Linha.ModelObject == firstLinha));
            var cargaIdx = Colunas.IndexOf(Colunas.First(n => n.ModelObject == firstCarga));

            // The paste is clipped to the table edge. A 3x4 block anchored at row 8 of 10 writes
            // only rows 8 and 9, and the extra source rows are dropped.
            var maxLin = Math.Min(linhaIdx + numLinhas, Linhas.Count);
            var maxCol = Math.Min(cargaIdx + numCargas, Colunas.Count);

            DisableMaxAndMinVerification();

            // i and j index the source array relative to the anchor, while lin and car index the
            // table.
            var i = 0;
            var j = 0;
            for (int lin = linhaIdx; lin < maxLin; lin++)
            {
                for (int car = cargaIdx; car < maxCol; car++)
                    OnSetValue(Linhas[lin][Colunas[car]], values[i, j++]);

                i++;
                j = 0;
            }

            EnableMaxAndMinVerification();
        }

        #endregion

        #region ---------- Increment ----------

        /// <summary>
        /// Gets the command to increment the value at the selected cells.
        /// </summary>
        public DelegateCommand<decimal?> IncrementCommand { get; private set; }
        
        /// <summary>
        /// Helper method of the command to increment the value at the selected cells.
        /// Can receive -1 to increment the defined Step; -2 to increment the defined
        /// MediumStep; -3 to increment the defined HighStep; or a legal decimal value
        /// to be used as increment in the values.
        /// </summary>
        /// <param name="inc">The type of increment.</param>
        private void Increment(decimal? inc)
        {
            DisableMaxAndMinVerification();

            // A null argument means one Step. The sentinels -1, -2 and -3 pick Step, MediumStep or
            // HighStep. Any other value is used only if positive; zero or other negatives change
            // nothing, although the max/min rescan still runs.
            var increment = inc ?? StepConstants.InheritStep;
            if (increment == StepConstants.InheritStep)
                SelectedCells.ForEach(n => OnSetValue(n, n.ModelObject.Value + n.ModelObject.Step));
            else if (increment == StepConstants.InheritMediumStep)
                SelectedCells.ForEach(n => OnSetValue(n, n.ModelObject.Value + n.ModelObject.MediumStep));
            else if (increment == StepConstants.InheritHighStep)
                SelectedCells.ForEach(n => OnSetValue(n, n.ModelObject.Value + n.ModelObject.HighStep));
            else if (increment > 0)
                SelectedCells.ForEach(n => OnSetValue(n, n.ModelObject.Value + increment));

            EnableMaxAndMinVerification();
        }

        #endregion

        #region ---------- Decrement ----------

        /// <summary>
        /// Gets the command to decrement the value at the selected cells.
        /// </summary>
        public DelegateCommand<decimal?> DecrementCommand { get; private set; }

        /// <summary>
        /// Helper method of the command to decrement the value at the selected cells.
        /// Can receive -1 to decrement the defined Step; -2 to decrement the defined
        /// MediumStep; -3 to decrement the defined HighStep; or a legal decimal value
        /// to be used as decrement in the values.
        /// </summary>
        /// <param name="dec">The type of decrement.</param>
        private void Decrement(decimal? dec)
        {
            DisableMaxAndMinVerification();

            // Same encoding as Increment: the sentinels pick a step size, and only a positive
            // amount is subtracted directly.
            var decrement = dec ?? StepConstants.InheritStep;
            if (decrement == StepConstants.InheritStep)
                SelectedCells.ForEach(n => OnSetValue(n, n.ModelObject.Value - n.ModelObject.Step));
            else if (decrement == StepConstants.InheritMediumStep)
                SelectedCells.ForEach(n => OnSetValue(n, n.ModelObject.Value - n.ModelObject.MediumStep));
            else if (decrement == StepConstants.InheritHighStep)
                SelectedCells.ForEach(n => OnSetValue(n, n.ModelObject.Value - n.ModelObject.HighStep));
            else if (decrement > 0)
                SelectedCells.ForEach(n => OnSetValue(n, n.ModelObject.Value - decrement));

            EnableMaxAndMinVerification();
        }

        #endregion

        #region ---------- Maximize ----------

        /// <summary>
        /// Gets the command to increment the value at the selected cells to
        /// its maximum boundary.
        /// </summary>
        public DelegateCommand MaximizeCommand { get; private set; }

        /// <summary>
        /// Helper method of the command to increment the value at the selected cells
        /// to its maximum boundary.
        /// </summary>
        private void Maximize()
        {
            DisableMaxAndMinVerification();
            // Writes the bound itself, so OnSetValue clamping is not needed.
            SelectedCells.ForEach(n => n.ModelObject.Value = n.ModelObject.Maximo);
            EnableMaxAndMinVerification();
        }

        #endregion

        #region ---------- Minimize ----------

        /// <summary>
        /// Gets the command to decrement the value at the selected cells to
        /// its minimum boundary.
        /// </summary>
        public DelegateCommand MinimizeCommand { get; private set; }

        /// <summary>
        /// Helper method of the command to decrement the value at the selected cells
        /// to its minimum boundary.
        /// </summary>
        private void Minimize()
        {
            DisableMaxAndMinVerification();
            SelectedCells.ForEach(n => n.ModelObject.Value = n.ModelObject.Minimo);
            EnableMaxAndMinVerification();
        }

        #endregion

        #region ---------- AddPercentage ----------

        /// <summary>
        /// Gets or sets this <see cref="OperableMapaViewModel{TData, TCarga, TLinha}"/> popup
        /// title for the AddPercentage command.
        /// </summary>
        public string AddPercentagePopupTitle { get; set; }

        /// <summary>
        /// Gets the command to increment the value at the selected cells in a percentage.
        /// </summary>
        public DelegateCommand<decimal?> AddPercentageCommand { get; private set; }
        
        /// <summary>
        /// Helper method of the command to determine if the AddPercentage can run.
        /// </summary>
        /// <param name="percentage">The percentage.</param>
        /// <returns>True if the option can run; false otherwise.</returns>
        private bool CanAddPercentage(decimal? percentage)
        {
            return CanOperate();
        }

        /// <summary>
        /// Helper method of the command to increment the value at the selected cells 
        /// in a percentage.
        /// Throws an interaction request if no percentage is provided.
        /// </summary>
        /// <param name="percentage">The percentage to increment.</param>
        private void AddPercentage(decimal? percentage)
        {
            if (percentage.HasValue)
            {
                DisableMaxAndMinVerification();
                // Scales from the current value and then clamps. A value of 50 with 10 gives 55,
                // and with -20 gives 40.
                SelectedCells.ForEach(n => OnSetValue(n, n.ModelObject.Value * (1 + (percentage.Value / 100))));
                EnableMaxAndMinVerification();
            }
            else
            {
                // The prompt's result re-enters AddPercentage through
                // OnAddPercentageInteractionRequestResult with a value, so it takes the direct
                // branch.
                AddPercentageInteractionRequest.Raise(new NumberInputViewModel { Title = AddPercentagePopupTitle }, OnAddPercentageInteractionRequestResult);
            }
        }

        /// <summary>
        /// Gets the interaction request of the command AddPercentage.
        /// </summary>
        public InteractionRequest<NumberInputViewModel> AddPercentageInteractionRequest { get; private set; }

        /// <summary>
        /// Helper method to execute the result of the interaction request AddPercentageInteractionRequest.
        /// </summary>
        /// <param name="vm">The view-model of this interaction.</param>
        protected virtual void OnAddPercentageInteractionRequestResult(NumberInputViewModel vm)
        {
            // Nothing is applied when the prompt returns no number.
            if (vm.Value != null)
                AddPercentage(vm.Value);
        }

        #endregion

        #region ---------- FillLine ----------

        /// <summary>
        /// Gets the command that propagates the select value to the entire line.
        /// </summary>
        public DelegateCommand FillLineCommand { get; private set; }

        /// <summary>
        /// Helper method that determines if FillLine command can be executed.
        /// </summary>
        /// <returns>True if the command can be executed; false otherwise.</returns>
        protected virtual bool CanFillLine()
        {
            // FillLine is allowed only when every selected cell shares one load (column), so each
            // selected cell stands for a different row.
            if (!HasSelectedValues)
                return false;

            var carga = SelectedCells.First().Carga;

            return SelectedCells.All(n => n.Carga == carga);
        }

        /// <summary>
        /// Helper method of the FillLine command.
        /// </summary>
        private void FillLine()
        {
            DisableMaxAndMinVerification();

            // Each selected cell's value is copied across its whole row, its own cell included.
            // Values are assigned without OnSetValue, so no clamping applies.
            foreach (var item in SelectedCells)
            {
                var linha = Linhas.First(n => n.Linha.ModelObject == item.Linha);
                foreach (var coluna in Colunas)
                    linha[coluna].ModelObject.Value = item.ModelObject.Value;
            }

            EnableMaxAndMinVerification();
        }

        #endregion

        #region ---------- FillColumn ----------

        /// <summary>
        /// Gets the command that propagates the select value to the entire column.
        /// </summary>
        public DelegateCommand FillColumnCommand { get; private set; }

        /// <summary>
        /// Helper method that determines if FillKey command can be executed.
        /// </summary>
        /// <returns>True if the command can be executed; false otherwise.</returns>
        protected virtual bool CanFillColumn()
        {
            // FillColumn is allowed only when every selected cell shares one row, so each selected
            // cell stands for a different load.
            if (!HasSelectedValues)
                return false;

            var linha = SelectedCells.First().Linha;

            return SelectedCells.All(n => n.Linha == linha);
        }

        /// <summary>
        /// Helper method of the FillKey command.
        /// </summary>
        private void FillColumn()
        {
            DisableMaxAndMinVerification();

            // Each selected cell's value is copied down its whole column without clamping.
            foreach (var item in SelectedCells)
            {
                var coluna = Colunas.First(n => n.ModelObject == item.Carga);

                foreach (var linha in Linhas)
                    linha[coluna].ModelObject.Value = item.ModelObject.Value;
            }

            EnableMaxAndMinVerification();
        }

        #endregion

        #region ---------- Interpolate ----------

        /// <summary>
        /// Gets or sets this <see cref="OperableMapaViewModel{TData, TCarga, TLinha}"/> popup
        /// title for the Interpolate command.
        /// </summary>
        public string InterpolatePopupTitle { get; set; }

        /// <summary>
        /// Gets the command to Interpolate values from the selected cells into a track of cells.
        /// </summary>
        public DelegateCommand<InterpolationArgs> InterpolateCommand { get; private set; }


        /// <summary>
        /// Helper method of the command to determine if the command Interpolate can run.
        /// </summary>
        /// <param name="args">The arguments to interpolate.</param>
        /// <returns>True if the option can run; false otherwise.</returns>
        protected virtual bool CanInterpolate(InterpolationArgs args)
        {
            // At least two cells are needed, so there are distinct start and end points to
            // interpolate between.
            return SelectedCells.Count() > 1;
        }

        /// <summary>
        /// Helper method to interpolate cells in the horizontal axis.
        /// </summary>
        /// <param name="args">The arguments to guide the interpolation.</param>
        private void InterpolateUnidimensionalHorizontal(InterpolationArgs args)
        {
            // All selected cells are assumed to share the first cell's row. Values run from F00 to
            // F0N and are assigned in selection enumeration order.
            var firstLinha = SelectedCells.First().Linha;
            var cargas = SelectedCells.Select(n => n.Carga);
            var numCargas = cargas.Count();
            var values = Interpolator.VetorInterpolado(args.F00, args.F0N, numCargas);

            int i = 0;
            foreach (var item in cargas)
                OnSetValue(Mapa[firstLinha, item], values[i++]);
        }

        /// <summary>
        /// Helper method to interpolate cells in the vertical axis.
        /// </summary>
        /// <param name="args">The arguments to guide the interpolation.</param>
        private void InterpolateUnidimensionalVertical(InterpolationArgs args)
        {
            // Values run from F00 to FN0 over the selected rows, in selection enumeration order,
            // all in the first cell's load.
            var linhas = SelectedCells.Select(n => n.Linha);
            var carga = SelectedCells.First().Carga;
            var numLinhas = linhas.Count();
            var values = Interpolator.VetorInterpolado(args.F00, args.FN0, numLinhas);

            int i = 0;
            foreach (var item in linhas)
                OnSetValue(Mapa[item, carga], values[i++]);
        }

        /// <summary>
        /// Helper method to interpolate cells in the horizontal and vertical axis.
        /// </summary>
        /// <param name="args">The arguments to guide the interpolation.</param>
        private void InterpolateBidimensional(InterpolationArgs args)
        {
            // Groups keep first-appearance order, so matrix row i and column j follow the order in
            // which rows and loads first occur in the selection.
            var linhas = SelectedCells.GroupBy(n => n.Linha);
            var cargas = SelectedCells.GroupBy(n => n.Carga);

            // Creating the matrix of values to be interpolated
            var numLinhas = linhas.Count();
            var numCargas = cargas.Count();
            // Corner values F00, F0N, FN0 and FNN define the grid, sized rows by loads.
            var matrix = Interpolator.MatrizInterpolada(
                args.F00,
                args.F0N,
                args.FN0,
                args.FNN,
                numLinhas,
                numCargas);

            // Applying the interpolation
            var linhaKeys = linhas.Select(n => n.Key);
            var cargaKeys = cargas.Select(n => n.Key);

            var i = 0;
            // Every pairing of a selected row with a selected load is written, including pairs
            // whose own cell was not selected.
            foreach (var lin in linhaKeys)
            {
                var j = 0;
                foreach (var car in cargaKeys)
                    OnSetValue(Mapa[lin, car], matrix[i, j++]);
                i++;
            }
        }

        /// <summary>
        /// Gets the number of line in the selected cells.
        /// </summary>
        /// <returns>The count of lines in the selection.</returns>
        private int GetNumSelectedLines()
        {
            return SelectedCells.GroupBy(n => n.Linha).Count();
        }

        /// <summary>
        /// Gets the number of columns in the selected cells.
        /// </summary>
        /// <returns>The count of columns in the selection.</returns>
        private int GetNumSelectedColumns()
        {
            return SelectedCells.GroupBy(n => n.Carga).Count();
        }

        /// <summary>
        /// Gets the interpolation type of the selected cells.
        /// </summary>
        /// <returns>An <see cref="InterpolationMode"/> describing the selected cells.</returns>
        private InterpolationMode GetInterpolationMode()
        {
            if (HasSelectedValues)
            {
                // Neither fill rule holds, so the selection spans several rows and several loads.
                if (CanFillLine() == false && CanFillColumn() == false)
                    return InterpolationMode.Bidimensional;

                // CanFillLine is false while CanFillColumn holds, meaning one row with several
                // loads, so the layout is horizontal. When both hold (a single cell) the result is
                // vertical.
                if (CanFillLine() == false)
                    return InterpolationMode.UnidimensionalHorizontal;
                else
                    return InterpolationMode.UnidimensionalVertical;
            }
            else
                return InterpolationMode.None;
        }

        #endregion

        #region ---------- Interpolate Interaction ----------

        /// <summary>
        /// Gets the interaction request of the command Interpolate.
        /// </summary>
        public InteractionRequest<ModelConfirmationPopupWindowNotification<InterpolationArgs>> InterpolateInteractionRequest { get; private set; }

        /// <summary>
        /// Helper method to execute the result of the interaction request InterpolateInteractionRequest.
        /// </summary>
        /// <param name="vm">The view-model of this interaction.</param>
        protected virtual void OnInterpolateInteractionRequestResult(ModelConfirmationPopupWindowNotification<InterpolationArgs> vm)
        {
            // A null ModelObject means the popup produced no arguments, so nothing is
            // interpolated.
            if (vm.ModelObject != null)
                Interpolate(vm.ModelObject);
        }

        #endregion

        #region ---------- Restore ----------

        /// <summary>
        /// Gets the command the restore this <see cref="OperableMapaViewModel{TData, TCarga, TLinha}"/> to 
        /// its base state, i.e., the one that it is when this instance was instantiated
        /// or its values was setted manually by a property update.
        /// </summary>
        public DelegateCommand RestoreCommand { get; private set; }

        /// <summary>
        /// Restores the data of this <see cref="OperableMapaViewModel{TData, TCarga, TLinha}"/> to
        /// its cache.
        /// </summary>
        private void Restore()
        {
            DisableMaxAndMinVerification();

            var i = 0;
            var j = 0;
            // Restores by position: the cache's row and item order must match the current Linhas
            // and Colunas indices. Values are assigned without clamping.
            foreach (var linha in _mapaCache.AsGenericEnumerable())
            {
                foreach (var item in linha.AsGenericEnumerable())
                    Linhas[i][Colunas[j++]].ModelObject.Value = item.Data.Value;
                i++;
                j = 0;
            }

            EnableMaxAndMinVerification();
        }

        #endregion

        #endregion

        #region ---------- Cache ----------

        /// <summary>
        /// The cache for restoring the state of this viewmodel.
        /// </summary>
        private IMapa<TData, TCarga, TLinha> _mapaCache;

        #endregion

        #region ---------- Overridden Methods ----------

        /// <summary>
        /// Analyzes the max and min setted values when a new mapa is setted.
        /// </summary>
        /// <param name="value">The value to be setted.</param>
        protected override void PreMapaSet(IMapa<TData, TCarga, TLinha> value)
        {
            // Tracking is turned off before the base swaps the mapa, so collection-change events
            // raised during the swap skip incremental analysis.
            base.PreMapaSet(value);
            DisableMaxAndMinVerification();
        }

        /// <summary>
        /// Analyzes the max and min setted values when a new mapa is setted.
        /// </summary>
        protected override void PostMapaSet()
        {
            // Re-enabling rescans the new table once; the restore point is then taken from the
            // freshly set values.
            base.PostMapaSet();
            EnableMaxAndMinVerification();
            MarkRestorePoint();
        }

        /// <summary>
        /// Handles the MapaItemViewModel properties changes.
        /// </summary>
        /// <param name="item">The item viewmodel that thrown the event.</param>
        /// <param name="e">Arguments of the event.</param>
        protected override void OnMapaItemPropertyChanged(MapaItemViewModel<TData, TCarga, TLinha> item, PropertyChangedEventArgs e)
        {
            // Selection drives every command's CanExecute, so each is re-queried on any IsSelected
            // change.
            if (e.PropertyName == "IsSelected")
            {
                SetValueCommand.CallRaiseCanExecuteChanged();
                SetMultiValueCommand.CallRaiseCanExecuteChanged();
                IncrementCommand.CallRaiseCanExecuteChanged();
                DecrementCommand.CallRaiseCanExecuteChanged();
                MaximizeCommand.CallRaiseCanExecuteChanged();
                MinimizeCommand.CallRaiseCanExecuteChanged();
                AddPercentageCommand.CallRaiseCanExecuteChanged();
                FillColumnCommand.CallRaiseCanExecuteChanged();
                FillLineCommand.CallRaiseCanExecuteChanged();
                InterpolateCommand.CallRaiseCanExecuteChanged();
                RaisePropertyChanged("HasSelectedValues");
            }
        }

        /// <summary>
        /// Handles the ModelObject properties changes.
        /// </summary>
        /// <param name="modelObject">The modelobject from where the change occurred.</param>
        /// <param name="e">Arguments of the event.</param>
        protected override void OnMapaItemModelObjectPropertyChanged(TData modelObject, PropertyChangedEventArgs e)
        {
            base.OnMapaItemModelObjectPropertyChanged(modelObject, e);

            // Changes made while tracking is disabled are ignored here; the rescan on re-enable
            // covers them.
            if (e.PropertyName == "Value" && IsMaxAndMinVerificationEnabled)
            {
                // The current extreme may have moved inward, and only a full scan can find its
                // replacement. Any other cell only needs comparing against the current extremes.
                if (modelObject == MaximumSettedValue || modelObject == MinimumSettedValue)
                    AnalyzeAllValues();
                else
                {
                    // When no maximum is set yet, VerifyBigger is true, so the cell becomes the
                    // maximum and the minimum is left untouched.
                    if (VerifyBigger(modelObject))
                        MaximumSettedValue = modelObject;
                    else if (VerifySmaller(modelObject))
                        MinimumSettedValue = modelObject;
                }
            }
        }

        /// <summary>
        /// Handles the Linhas collection changes.
        /// </summary>
        /// <param name="e">Arguments of the event.</param>
        protected override void OnLinhasCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnLinhasCollectionChanged(e);

            if (!IsMaxAndMinVerificationEnabled)
                return;

            // A removal may take away the current extreme, which forces a full rescan. An addition
            // can only widen the range, so only the new rows are checked.
            if (e.OldItems != null)
                AnalyzeAllValues();
            else if (e.NewItems != null)
            {
                foreach (MapaLinhaViewModel<TData, TCarga, TLinha> linha in e.NewItems)
                    AnalyzeValuesRow(linha);
            }
        }

        /// <summary>
        /// Handles the Colunas collection changes.
        /// </summary>
        /// <param name="e">Arguments of the event.</param>
        protected override void OnColunasCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnColunasCollectionChanged(e);

            if (!IsMaxAndMinVerificationEnabled)
                return;

            // Same rule as for rows: a removal rescans everything, and an addition checks only the
            // new columns.
            if (e.OldItems != null)
                AnalyzeAllValues();
            else if (e.NewItems != null)
            {
                foreach (MapaColunaViewModel<TCarga> coluna in e.NewItems)
                    AnalyzeValuesColumn(coluna);
            }
        }

        #endregion

        #region ---------- Max and Min verification ----------

        /// <summary>
        /// Disables verification of maximum and minimum setted values.
        /// </summary>
        public void DisableMaxAndMinVerification()
        {
            // The flag is cleared before the hook runs, so overrides see tracking as already off.
            IsMaxAndMinVerificationEnabled = false;
            OnDisableMaxAndMinVerification();
        }

        /// <summary>
        /// Occurs when a max or min verification is disabled.
        /// </summary>
        protected virtual void OnDisableMaxAndMinVerification()
        {
        }

        /// <summary>
        /// Enables verification of maximum and minimum setted values.
        /// </summary>
        public void EnableMaxAndMinVerification()
        {
            // The flag is set before the hook, whose default AnalyzeAllValues must run with
            // tracking on.
            IsMaxAndMinVerificationEnabled = true;
            OnEnableMaxAndMinVerification();
        }

        /// <summary>
        /// Occurs when a max or min verification is enabled.
        /// </summary>
        protected virtual void OnEnableMaxAndMinVerification()
        {
            AnalyzeAllValues();
        }

        /// <summary>
        /// Gets a boolean that indicates if the verification of maximum and minimum setted values is enabled.
        /// </summary>
        public bool IsMaxAndMinVerificationEnabled { get; private set; }

        /// <summary>
        /// Marks the restore point where the values can return to.
        /// </summary>
        public void MarkRestorePoint()
        {
            // Only Value is copied into fresh TData instances, so the cache holds no bounds or
            // steps; Restore reads Value only.
            _mapaCache = new Mapa<TData, TCarga, TLinha>();
            foreach (var linha in Mapa.AsGenericEnumerable())
                foreach (var item in linha.AsGenericEnumerable())
                {
                    var data = new TData { Value = item.Data.Value };
                    _mapaCache[item.Linha, item.Carga] = data;
                }
        }

        /// <summary>
        /// Gets the maximum setted value.
        /// </summary>
        public TData MaximumSettedValue
        {
            get { return _maximumSettedValue; }
            private set { PropertyNotifier.SetAndRaiseIfNecessary(ref _maximumSettedValue, value, "MaximumSettedValue"); }
        }

        /// <summary>
        /// Helper field of the getter and setter of the property <see cref="OperableMapaViewModel{TData, TCarga, TLinha}.MaximumSettedValue"/>.
        /// </summary>
        private TData _maximumSettedValue = default(TData);

        /// <summary>
        /// Gets the minimum setted value.
        /// </summary>
        public TData MinimumSettedValue
        {
            get { return _minimumSettedValue; }
            private set { PropertyNotifier.SetAndRaiseIfNecessary(ref _minimumSettedValue, value, "MinimumSettedValue"); }
        }

        /// <summary>
        /// Helper field of the getter and setter of the property <see cref="OperableMapaViewModel{TData, TCarga, TLinha}.MinimumSettedValue"/>.
        /// </summary>
        private TData _minimumSettedValue = default(TData);

        #endregion

        #region ---------- Validations ----------

        /// <summary>
        /// Determines if it is possible to operate in the selected cells.
        /// </summary>
        /// <returns>True if the command can execute; false otherwise.</returns>
        protected virtual bool CanOperate()
        {
            return HasSelectedValues;
        }

        /// <summary>
        /// Analyzes all the model values that are in within this mapa (rows and columns)
        /// and finds the max and min values of them.
        /// </summary>
        protected void AnalyzeAllValues()
        {
            // Both start null, so the first cell becomes both maximum and minimum. An empty table
            // leaves both null.
            var min = default(TData);
            var max = default(TData);

            foreach (var linha in Linhas)
                foreach (var coluna in Colunas)
                {
                    if (VerifyBigger(linha[coluna].ModelObject, max))
                        max = linha[coluna].ModelObject;
                    if (VerifySmaller(linha[coluna].ModelObject, min))
                        min = linha[coluna].ModelObject;
                }

            MaximumSettedValue = max;
            MinimumSettedValue = min;
        }

        /// <summary>
        /// Analyzes all the setted values in the specified row.
        /// Elements in the specified row that are outside of min setted
        /// or max setted limits will change the max setted and/or min setted values.
        /// </summary>
        /// <param name="linha">The row to analyze.</param>
        protected void AnalyzeValuesRow(MapaLinhaViewModel<TData, TCarga, TLinha> linha)
        {
            var min = MinimumSettedValue;
            var max = MaximumSettedValue;

            foreach (var item in Colunas)
            {
                // Both are checked, since the first item of an empty table is both maximum and
                // minimum.
                if (VerifyBigger(linha[item].ModelObject, max))
                    max = linha[item].ModelObject;
                if (VerifySmaller(linha[item].ModelObject, min))
                    min = linha[item].ModelObject;
            }

            MaximumSettedValue = max;
            MinimumSettedValue = min;
        }

        /// <summary>
        /// Analyzes all the setted values in the specified column.
        /// Elements in the specified column that are outside of min setted
        /// or max setted limits will change the max setted and/or min setted values.
        /// </summary>
        /// <param name="coluna">The column to analyze.</param>
        protected void AnalyzeValuesColumn(MapaColunaViewModel<TCarga> coluna)
        {
            var min = MinimumSettedValue;
            var max = MaximumSettedValue;

            foreach (var linha in Linhas)
            {
                if (VerifyBigger(linha[coluna].ModelObject, max))
                    max = linha[coluna].ModelObject;
                if (VerifySmaller(linha[coluna].ModelObject, min))
                    min = linha[coluna].ModelObject;
            }

            MaximumSettedValue = max;
            MinimumSettedValue = min;
        }

        #endregion

        #region ---------- Helper Methods ----------

        /// <summary>
        /// Determines if the specified item value is smaller than the
        /// MinimumSettedValue.
        /// </summary>
        /// <param name="item">The item to analyze.</param>
        /// <returns>True if the item value is smaller than MinimumSettedValue; false otherwise.</returns>
        private bool VerifySmaller(MapaItemViewModel<TData, TCarga, TLinha> item)
        {
            return VerifySmaller(item.ModelObject);
        }

        /// <summary>
        /// Determines if the specified model value is smaller than the 
        /// MinimumSettedValue.
        /// </summary>
        /// <param name="data">The data to analyze.</param>
        /// <returns>True if the data value is smaller than the MinimumSettedValue; false otherwise.</returns>
        private bool VerifySmaller(TData data)
        {
            return VerifySmaller(data, MinimumSettedValue);
        }

        /// <summary>
        /// Determines if the specified arg0 is smaller than
        /// arg1.
        /// </summary>
        /// <param name="arg0"></param>
        /// <param name="arg1"></param>
        /// <returns>True if the arg0 is smaller than arg1; false otherwise.</returns>
        private bool VerifySmaller(TData arg0, TData arg1)
        {
            // A null reference means no minimum is known yet, so any value counts as smaller.
            if (arg1 == null)
                return true;

            return (arg0.Value < arg1.Value);
        }

        /// <summary>
        /// Determines if the specified item value is bigger than the
        /// MaximumSettedValue.
        /// </summary>
        /// <param name="item">The item to analyze.</param>
        /// <returns>True if the item value is bigger than MaximumSettedValue; false otherwise.</returns>
        private bool VerifyBigger(MapaItemViewModel<TData, TCarga, TLinha> item)
        {
            return VerifyBigger(item.ModelObject);
        }

        /// <summary>
        /// Determines if the specified model value is bigger than the 
        /// MaximumSettedValue.
        /// </summary>
        /// <param name="data">The data to analyze.</param>
        /// <returns>True if the data value is bigger than the MaximumSettedValue; false otherwise.</returns>
        private bool VerifyBigger(TData data)
        {
            return VerifyBigger(data, MaximumSettedValue);
        }

        /// <summary>
        /// Determines if the specified arg0 is bigger than
        /// arg1.
        /// </summary>
        /// <param name="arg0"></param>
        /// <param name="arg1"></param>
        /// <returns>True if the arg0 is bigger than arg1; false otherwise.</returns>
        private bool VerifyBigger(TData arg0, TData arg1)
        {
            // A null reference means no maximum is known yet, so any value counts as bigger.
            if (arg1 == null)
                return true;

            return (arg0.Value > arg1.Value);
        }

        #endregion
    }
}
