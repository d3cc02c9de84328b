// Stand-in for the ADODB COM library (Microsoft ActiveX Data Objects) over MySqlConnector: ADODB.Recordset
// with a client-side static cursor. Open reads every row into memory, so RecordCount is the row count;
// Fields["NAME"].Value gives the current row's value (DBNull for NULL).
using System;
using System.Collections.Generic;

namespace ADODB
{
    public class Recordset
    {
        // ADODB's texts for error 3021 and 3265 (Korean Windows).
        const string NoRecordText = "BOF나 EOF 중 하나가 True이거나 현재 레코드가 삭제되었습니다. 요청한 작업에는 현재 레코드가 필요합니다.";
        const string NoItemText = "요청한 이름이나 서수에 해당하는 항목을 컬렉션에서 찾을 수 없습니다.";

        readonly List<string> names = new List<string>();
        readonly List<object[]> rows = new List<object[]>();
        int pos;

        public Fields Fields { get; }

        public Recordset() { Fields = new Fields(this); }

        /// <summary>Source is the SQL text or an ADODB.Command (then its own connection and parameters are used).</summary>
        public void Open(object Source, object ActiveConnection, CursorTypeEnum CursorType = CursorTypeEnum.adOpenForwardOnly,
            LockTypeEnum LockType = LockTypeEnum.adLockReadOnly, int Options = -1)
        {
            var command = Source as Command;
            var conn = (command != null ? command.ActiveConnection : null) ?? ActiveConnection as Connection;
            if (conn == null || conn.Conn == null) throw new InvalidOperationException(Connection.InvalidText);
            Load(conn, command != null ? command.CommandText : Convert.ToString(Source), command?.Parameters.Values());
        }

        internal void Load(Connection conn, string sql, object[] args)
        {
            names.Clear();
            rows.Clear();
            pos = 0;
            try
            {
                using (var cmd = conn.NewCommand(sql, args))
                using (var reader = cmd.ExecuteReader())
                {
                    for (int i = 0; i < reader.FieldCount; i++) names.Add(reader.GetName(i));
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        rows.Add(row);
                    }
                }
            }
            catch (Exception ex) { throw conn.Fail(ex); }
        }

        public bool EOF => pos >= rows.Count;

        public int RecordCount => rows.Count;

        public void MoveNext()
        {
            if (EOF) throw new InvalidOperationException(NoRecordText);
            pos++;
        }

        public void MoveFirst() { pos = 0; }

        public void Close()
        {
            names.Clear();
            rows.Clear();
            pos = 0;
        }

        internal object Value(string name)
        {
            // Like ADODB, names match without regard to case and the first column of a name wins.
            int i = names.FindIndex(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
            if (i < 0) throw new IndexOutOfRangeException(NoItemText);
            if (EOF) throw new InvalidOperationException(NoRecordText);
            return rows[pos][i];
        }
    }

    public class Fields
    {
        readonly Recordset rs;

        internal Fields(Recordset rs) { this.rs = rs; }

        public Field this[string Index] => new Field(rs, Index);
    }

    public class Field
    {
        readonly Recordset rs;
        readonly string name;

        internal Field(Recordset rs, string name) { this.rs = rs; this.name = name; }

        public object Value => rs.Value(name);
    }
}
