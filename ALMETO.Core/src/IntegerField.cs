/*
 * Holds an int as a model object whose Value setter hands changes to PropertyNotifier, and which
 * prints as the number.
 */
namespace ALMETO.Core
{
    public class IntegerField : ModelBase
    {
        private int _value;
        
        public IntegerField() { }
        
        public IntegerField(int value)
        {
            // Assigning through the property sends the initial value down the same path as later
            // changes.
            Value = value;
        }

        public int Value
        {
            get { return _value; }
            set 
            {
                PropertyNotifier.SetAndRaiseIfNecessary(ref _value, value);
            }
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
