// Stand-in for the OLE DB providers that Mono lacks: serves the Jet text and Excel 8.0 templates of the
// Data source page; compiled into the exe, it takes the place of System.Data's OleDb types.
using System;
using System.Data.Common;

namespace System.Data.OleDb
{
    public sealed class OleDbConnection : IDisposable
    {
        private readonly DbConnectionStringBuilder settings;

        public OleDbConnection(string connectionString)
        {
            this.settings = new DbConnectionStringBuilder { ConnectionString = connectionString };
        }

        internal string Setting(string key)
        {
            object value;
            return this.settings.TryGetValue(key, out value) ? Convert.ToString(value) : string.Empty;
        }

        public OleDbCommand CreateCommand()
        {
            return new OleDbCommand(this);
        }

        public void Open()
        {
            if (!string.Equals(this.Setting("Provider"), "Microsoft.Jet.OLEDB.4.0", StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException(string.Format("The provider '{0}' is not served here: only Microsoft.Jet.OLEDB.4.0 with text or Excel 8.0 files.", this.Setting("Provider")));
            }
        }

        public void Dispose()
        {
        }
    }
}
