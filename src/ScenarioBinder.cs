using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;

namespace HttpRider
{
    /// <summary>
    /// Lets a .rider file build only the types a scenario is made of, so a file from another
    /// party cannot make the formatter create anything else.
    /// </summary>
    internal sealed class ScenarioBinder : SerializationBinder
    {
        private static readonly Type[] Types =
        {
            typeof(HttpScenario), typeof(HttpRecord), typeof(List<HttpRecord>), typeof(Uri),
            typeof(List<KeyValuePair<string, string>>), typeof(KeyValuePair<string, string>),
            // the data source, which writes its version beside its schema and rows
            typeof(DataTable), typeof(Version),
        };

        public override Type BindToType(string assemblyName, string typeName)
        {
            // a null answer would let the formatter load the type itself, so the others throw
            var type = Types.FirstOrDefault(t => t.FullName == typeName);
            if (type == null)
            {
                throw new SerializationException(string.Format("{0} is not part of a scenario", typeName));
            }
            return type;
        }
    }
}
