// Stand-in for the ADODB COM library (Microsoft ActiveX Data Objects) over MySqlConnector: ADODB.Command
// with positional '?' parameters, for SQL that takes its values as parameters.
using System.Collections.Generic;
using System.Linq;

namespace ADODB
{
    public enum DataTypeEnum { adEmpty = 0, adVariant = 12 }

    public enum ParameterDirectionEnum { adParamInput = 1 }

    public class Command
    {
        public string CommandText { get; set; } = "";
        public Connection ActiveConnection { get; set; }
        public Parameters Parameters { get; } = new Parameters();

        public Parameter CreateParameter(string Name = "", DataTypeEnum Type = DataTypeEnum.adEmpty,
            ParameterDirectionEnum Direction = ParameterDirectionEnum.adParamInput, int Size = 0, object Value = null)
        {
            return new Parameter { Name = Name, Value = Value };
        }

        /// <summary>
        /// Runs CommandText, a statement without rows (rows are read through Recordset.Open), with the
        /// Parameters collection: one value for each '?', in order.
        /// </summary>
        public Recordset Execute(out object RecordsAffected, ref object Parameters, int Options = -1)
        {
            if (ActiveConnection == null || ActiveConnection.Conn == null)
                throw new System.InvalidOperationException(Connection.InvalidText);
            RecordsAffected = ActiveConnection.Run(CommandText, this.Parameters.Values());
            return null;
        }
    }

    public class Parameters
    {
        readonly List<Parameter> items = new List<Parameter>();

        public void Append(Parameter Object) { items.Add(Object); }

        internal object[] Values() => items.Select(p => p.Value).ToArray();
    }

    public class Parameter
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }
}
