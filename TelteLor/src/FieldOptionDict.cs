/*
 * Holds a pair of strings, a name and a value. ToDisplayString shows "Name = Value", or an empty
 * string if either is null, while ToString shows just the name and falls back to the value.
 */
namespace TelteLor
{
    public class FieldOptionDict
    {
        public string Name
        {
            get; set;
        }

        public string Value
        {
            get; set;
        }

        public FieldOptionDict()
        {
            Name = string.Empty;
            Value = string.Empty;
        }

        public FieldOptionDict(string aName, string aValue)
        {
            Name = aName;
            Value = aValue;
        }

        public string ToDisplayString()
        {
            if (Name != null && Value != null)
                return Name + " = " + Value;
            else
                return "";
        }

        public override string ToString()
        {
            // Only a null Name falls back to Value; an empty Name is returned as it is.
            if (Name != null)
                return Name;
            else if (Value != null)
                return Value;
            else
                return "";
        }
    }
}
