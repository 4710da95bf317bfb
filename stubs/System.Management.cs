// Stand-in for the WMI service (System.Management), which exists only on Windows.
// Win32_Environment instances are read from the file named by WIN32_ENVIRONMENT,
// one a line: UserName|Name|VariableValue (UserName <SYSTEM> = system variable).
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    /// <summary>
    /// Win32_Environment query, honours SystemVariable=true|false and not UserName like "PREFIX%"
    /// </summary>
    public class ManagementObjectSearcher
    {
        private string query;

        public ManagementObjectSearcher(string query)
        {
            this.query = query;
        }

        /// <summary>
        /// no setting or no file: throws, as an unreachable WMI does
        /// </summary>
        public List<ManagementObject> Get()
        {
            // Only these two clauses are read; other WQL conditions are ignored here, whereas WMI
            // applies the whole query.
            Match system = Regex.Match(query, "SystemVariable=(true|false)");
            Match like = Regex.Match(query, "not UserName like \"(.*?)%\"");
            List<ManagementObject> found = new List<ManagementObject>();
            foreach (string line in File.ReadAllLines(Environment.GetEnvironmentVariable("WIN32_ENVIRONMENT")))
            {
                string[] fields = line.Split('|', 3);
                if (system.Success && ("<SYSTEM>" == fields[0]) != ("true" == system.Groups[1].Value))
                {
                    continue;
                }
                if (like.Success && fields[0].StartsWith(like.Groups[1].Value, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                found.Add(new ManagementObject(fields[1], fields[2]));
            }
            return found;
        }
    }

    public class ManagementObject
    {
        public Dictionary<string, PropertyData> Properties = new Dictionary<string, PropertyData>();

        public ManagementObject(string name, string value)
        {
            Properties["Name"] = new PropertyData { Value = name };
            Properties["VariableValue"] = new PropertyData { Value = value };
        }
    }

    public class PropertyData
    {
        public object Value;
    }
}
