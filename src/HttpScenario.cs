/*
 * Holds an ordered list of HTTP records together with an optional DataTable, and produces an
 * independent deep copy through Clone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace HttpRider
{
    [Serializable]
    public class HttpScenario : ICloneable
    {
        private List<HttpRecord> httpRecords;

        public HttpScenario()
        {
        }

        public HttpScenario(List<HttpRecord> httpRecords, DataTable dataSource)
        {
            this.HttpRecords = httpRecords;
            this.DataSource = dataSource;
        }

        public List<HttpRecord> HttpRecords
        {
            get 
            {
                // Creates an empty list on first access, so the getter never returns null and
                // callers can add records without checking.
                if (httpRecords == null)
                    httpRecords = new List<HttpRecord>();
                return httpRecords; 
            }
            private set { httpRecords = value; }
        }

        public DataTable DataSource { get; set; }

        public Object Clone()
        {
            // Each record is cloned through its own Clone, and DataTable.Copy duplicates both
            // schema and rows, so editing the copy leaves this scenario unchanged.
            var scenario = new HttpScenario 
            {
                HttpRecords = HttpRecords != null ? HttpRecords.Select(o => (HttpRecord)o.Clone()).ToList() : null,
                DataSource = DataSource != null ? DataSource.Copy() : null,
            };
            return scenario;
        }
    }
}
