// Stand-in for the Firebase Analytics SDK: one named value attached to a logged event.
namespace Firebase.Analytics
{
    /// <summary>
    /// An event parameter: a name with a string or whole-number value.
    /// </summary>
    public class Parameter
    {
        public string Name { get; private set; }
        public object Value { get; private set; }

        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public Parameter(string parameterName, long parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public override string ToString()
        {
            return Name + "=" + Value;
        }
    }
}
