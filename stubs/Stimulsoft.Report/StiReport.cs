// Stands in for the Stimulsoft reporting engine, which is not served here.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Stimulsoft.Report
{
    /// <summary>
    /// Stands in for the reporting engine with a line-by-line text template: a line naming
    /// {Table.Column} repeats once per row of that synchronized table, {Name} reads a variable set
    /// after Compile, and any unmatched placeholder becomes empty text.
    /// </summary>
    public enum StiExportFormat
    {
        Text
    }

    public class StiDictionary
    {
        internal readonly List<DataSet> Registered = new();
        internal readonly Dictionary<string, DataTable> DataSources = new();

        public void Clear() => DataSources.Clear();

        public void Synchronize()
        {
            foreach (var data in Registered)
                foreach (DataTable table in data.Tables)
                    DataSources[table.TableName] = table;
        }
    }

    public class StiReport
    {
        private Dictionary<string, object> variables = new();
        private string template;
        private string rendered;

        public StiDictionary Dictionary { get; } = new();

        public object this[string name]
        {
            set => variables[name] = value;
        }

        public void Load(Stream stream) => template = new StreamReader(stream).ReadToEnd();

        public void Compile() => variables = new();

        public void RegData(DataSet data) => Dictionary.Registered.Add(data);

        public void Render(bool showProgress)
        {
            var lines = new List<string>();
            foreach (var line in template.Split('\n'))
            {
                var source = Regex.Match(line, @"\{(\w+)\.\w+\}").Groups[1].Value;
                var rows = Dictionary.DataSources.TryGetValue(source, out var table) ? table.Select() : new DataRow[] { null };
                foreach (var row in rows)
                    lines.Add(Regex.Replace(line, @"\{(\w+)(?:\.(\w+))?\}", m => Convert.ToString(!m.Groups[2].Success
                        ? variables.GetValueOrDefault(m.Groups[1].Value)
                        : row?.Table.TableName == m.Groups[1].Value ? row[m.Groups[2].Value] : null)));
            }
            rendered = string.Join("\n", lines);
        }

        public void ExportDocument(StiExportFormat format, Stream stream) => stream.Write(Encoding.UTF8.GetBytes(rendered ?? ""));
    }
}
