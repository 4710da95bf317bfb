/*
 * Tests run EnvironmentCollector.Execute against the file-backed WMI searcher: each test writes
 * Win32_Environment lines to a file, points WIN32_ENVIRONMENT at it, runs Execute and reads the
 * written XML back through Rows. Return codes and table contents are both checked.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace fenmeDex
{
    public class EnvironmentCollectorTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own temp directory.
        /// </summary>
        private string dir = Directory.CreateTempSubdirectory().FullName;

        /// <summary>
        /// table 의 row 들: "name: Variable Name=..., Value=..."
        /// </summary>
        static string[] Rows(string xml, string table)
        {
            // Single throws if the named TABLE is missing or appears twice, so that also fails the
            // test.
            return XDocument.Load(xml).Descendants("TABLE").Single(t => table == (string)t.Attribute("name")).Elements("ROW")
                .Select(r => r.Attribute("name").Value + ": " + string.Join(", ", r.Elements("STR").Select(s => s.Attribute("name").Value + "=" + s.Value)))
                .ToArray();
        }

        [Fact]
        public void WritesSystemUserAndCurrentTables()
        {
            string data = Path.Combine(dir, "wmi.txt");
            // Two <SYSTEM> lines should land in System and one line in User; the NT AUTHORITY line
            // is expected in neither table.
            File.WriteAllLines(data, new[] { "<SYSTEM>|Path|C:\\Windows", "<SYSTEM>|OS|Windows_NT", "NT AUTHORITY\\SYSTEM|TEMP|C:\\Temp", "PC\\kim|TMP|D:\\kim" });
            // Process-wide setting, read by the searcher's Get on every query.
            Environment.SetEnvironmentVariable("WIN32_ENVIRONMENT", data);
            Environment.SetEnvironmentVariable("COLLECTOR_TEST", "own value");
            string xml = Path.Combine(dir, "environment.xml");

            Assert.Equal(0, EnvironmentCollector.Execute(xml));
            Assert.Equal(new[] { "Path: Variable Name=Path, Value=C:\\Windows", "OS: Variable Name=OS, Value=Windows_NT" }, Rows(xml, "System"));
            Assert.Equal(new[] { "TMP: Variable Name=TMP, Value=D:\\kim" }, Rows(xml, "User"));
            Assert.Contains("COLLECTOR_TEST: Variable Name=COLLECTOR_TEST, Value=own value", Rows(xml, "Current"));
        }

        [Fact]
        public void FailureReturnsOneAndLeavesWellFormedXml()
        {
            // The missing directory makes file creation fail before any query runs.
            Assert.Equal(1, EnvironmentCollector.Execute(Path.Combine(dir, "missing", "environment.xml")));

            // WMI 없음: System table 에서 멈추고, 열린 element 는 CloseXml 이 닫음
            Environment.SetEnvironmentVariable("WIN32_ENVIRONMENT", null);
            string xml = Path.Combine(dir, "environment.xml");
            // With the variable cleared, Get throws while the System table is open.
            Assert.Equal(1, EnvironmentCollector.Execute(xml));
            Assert.Empty(Rows(xml, "System"));
        }
    }
}
