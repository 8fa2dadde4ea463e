/*
 * Loads a report template embedded in this assembly, lets the caller adjust it, compiles it, then
 * applies variables and data before optionally rendering; Generate wraps this and exports the
 * result to a byte array.
 */
using VelreRex.Application.Reports.Models;
using Stimulsoft.Report;
using System.IO;
using System.Reflection;

namespace VelreRex.Application.Reports
{
    public class ReportGeneratorService : IReportGeneratorService
    {
        public byte[] Generate(ReportInputModel input, StiExportFormat format, bool render = true)
        {
            var report = GenerateReport(input, render);

            using var ms = new MemoryStream();
            report.ExportDocument(format, ms);

            return ms.ToArray();
        }

        public StiReport GenerateReport(ReportInputModel input, bool render = true)
        {
            var assembly = Assembly.GetAssembly(typeof(ReportGeneratorService));


            // Name "Invoice" gives resource "VelreRex.Application.Reports.Reports.Invoice.mrt".
            var path = string.Format("VelreRex.Application.Reports.Reports.{0}.mrt", input.Name);
            using (var stream = assembly.GetManifestResourceStream(path))
            {
                var report = new StiReport();
                report.Load(stream);
                // Runs before Compile, so template changes made here are compiled in.
                input.PreCompileHandler?.Invoke(report);
                report.Compile();

                // Variables must be set after compile
                if (input.Variables != null)
                    foreach (var variable in input.Variables)
                        report[variable.Key] = variable.Value;

                if (input.DataSet != null)
                {
                    // Clears the template's dictionary so Synchronize rebuilds it from the
                    // supplied DataSet.
                    report.Dictionary.Clear();
                    report.RegData(input.DataSet);
                    report.Dictionary.Synchronize();
                }

                // Runs after variables and data are in place, before rendering.
                input.PostDatasetHandler?.Invoke(report);

                if (render)
                    report.Render(false);
                return report;
            }
        }
    }
}
