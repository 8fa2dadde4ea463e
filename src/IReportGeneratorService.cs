/*
 * Contract for building a Stimulsoft report from input and either returning it or exporting bytes.
 */
using VelreRex.Application.Reports.Models;
using Stimulsoft.Report;

namespace VelreRex.Application.Reports
{
    public interface IReportGeneratorService
    {
        byte[] Generate(ReportInputModel input, StiExportFormat format, bool render = true);
        StiReport GenerateReport(ReportInputModel input, bool render = true);
    }
}
