/*
 * Gathers environment variables into an XML file through one shared static XmlHelper. Execute
 * creates the helper, opens the file at the given path and an ENVIRONMENT section, then fills
 * three two-column tables in turn: system variables and per-user variables from the WMI
 * Win32_Environment class, then the running process's variables. Every table uses the same call
 * order: CreateTable, InsertCols, then per variable CreateRow, InsertSTR for name and value, and
 * CloseRow, then CloseTable. Null names or values are written as empty strings. Execute returns 0
 * on success and 1 on any exception, and calls CloseXml in both cases.
 */
using System;

using System.Management;
using System.Collections;

namespace fenmeDex
{
    class EnvironmentCollector
    {
        /// <summary>
        /// class helper
        /// </summary>
        private static Provider.Util.XmlHelper helper;

        /// <summary>
        /// system 환경변수 테이블
        /// columns = [Variable Name, Value]
        /// </summary>
        static int GetSystemEnvironmentVariables()
        {
            //columns = [Variable Name, Value]
            helper.CreateTable("System");
            // The count of 2 matches the two InsertSTR columns written per row, "Variable Name"
            // and "Value".
            helper.InsertCols(2);

            ManagementObjectSearcher instance = new ManagementObjectSearcher("Select * from Win32_Environment Where SystemVariable=true");
            foreach (ManagementObject variable in instance.Get())
            {
                string variable_name;
                object obj;

                obj = variable.Properties["Name"].Value;
                variable_name = (null == obj ? "" : obj.ToString());
                // Each row is keyed by the variable name, so a null Name gives a row with an empty
                // key.
                helper.CreateRow(variable_name);
                helper.InsertSTR("Variable Name", variable_name);

                obj = variable.Properties["VariableValue"].Value;
                variable_name = (null == obj ? "" : obj.ToString());
                helper.InsertSTR("Value", variable_name);

                helper.CloseRow();
            }

            helper.CloseTable();
            return 0;
        }

        
        static int GetUserEnvironmentVariables()
        {
            //columns = [Variable Name, Value]
            helper.CreateTable("User");
            helper.InsertCols(2);

            // The WQL LIKE with the % wildcard drops variables whose UserName starts with NT
            // AUTHORITY, so only other accounts' variables are kept.
            string query = "Select UserName, Name, VariableValue from Win32_Environment Where SystemVariable=false and not UserName like \"NT AUTHORITY%\"";
            // WindowOS version 5.0(2000) 인 경우, UserName like \"NT AUTHORITY%\"이 작동하지 않으므로 Data 수집이 안됨.
            // 해당 문제의 임시 해결을 위하여 아래의 코드 삽입.
            OperatingSystem OSInfo = Environment.OSVersion;
            // On version 5.0 the query has no UserName filter, so rows for NT AUTHORITY accounts
            // are included there.
            if (OSInfo.Version.Major == 5 && OSInfo.Version.Minor == 0)
            {
                query = "Select UserName, Name, VariableValue from Win32_Environment Where SystemVariable=false";
            }
            ManagementObjectSearcher instance = new ManagementObjectSearcher(query);
            foreach (ManagementObject variable in instance.Get())
            {
                string variable_name;
                object obj;

                obj = variable.Properties["Name"].Value;
                variable_name = (null == obj ? "" : obj.ToString());
                // UserName is selected but never written, so the same variable name set by two
                // users yields two rows with the same key and nothing to tell them apart.
                helper.CreateRow(variable_name);
                helper.InsertSTR("Variable Name", variable_name);

                obj = variable.Properties["VariableValue"].Value;
                variable_name = (null == obj ? "" : obj.ToString());
                helper.InsertSTR("Value", variable_name);

                helper.CloseRow();
            }

            helper.CloseTable();
            return 0;
        }


        static int GetCurrentEnvironmentVariables()
        {
            //columns = [Variable Name, Value]
            helper.CreateTable("Current");
            helper.InsertCols(2);

            // Reads this process's own environment instead of WMI. Entries come in the
            // dictionary's enumeration order, which is not sorted.
            foreach (DictionaryEntry variable in Environment.GetEnvironmentVariables())
            {
                string variable_name;
                object obj;

                obj = variable.Key;
                variable_name = (null == obj ? "" : obj.ToString());
                helper.CreateRow(variable_name);
                helper.InsertSTR("Variable Name", variable_name);

                obj = variable.Value;
                variable_name = (null == obj ? "" : obj.ToString());
                helper.InsertSTR("Value", variable_name);

                helper.CloseRow();
            }

            helper.CloseTable();
            return 0;
        }


        /// <summary>
        /// 커렉터 실행
        /// </summary>
        public static int Execute(string path)
        {
            try
            {
                // Each call builds a new helper that replaces the previous one; the three table
                // methods rely on it being set here before they run.
                helper = new Provider.Util.XmlHelper();
                helper.CreateXml(path);
                helper.CreateSection("ENVIRONMENT");

                {
                    GetSystemEnvironmentVariables();
                }

                {
                    GetUserEnvironmentVariables();
                }

                {
                    GetCurrentEnvironmentVariables();
                }
                helper.CloseSection();
            }
            catch (Exception)
            {
                // An exception in any table stops the remaining tables. The exception itself is
                // discarded, and the return value 1 is the only sign of failure.
                return 1;
            }
            finally
            {
                // Runs on both the success and the failure path, so the output file is always
                // closed.
                helper.CloseXml();
            }

            return 0;
        }
    }
}
