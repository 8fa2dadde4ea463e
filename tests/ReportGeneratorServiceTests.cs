/*
 * Tests the report service on the stub engine with a "List" report fed two Items rows and a Title
 * variable, comparing the UTF-8 text export. They check the render flag, missing input, an unknown
 * name and the order in which the two handlers run.
 */
using VelreRex.Application.Reports;
using VelreRex.Application.Reports.Models;
using Stimulsoft.Report;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using Xunit;

public class ReportGeneratorServiceTests
{
    /// <summary>
    /// A Title line and then one line per Items row, in insertion order, with a trailing newline.
    /// </summary>
    private const string Stock = "Stock\nPen: 2\nInk: 5\n";

    private static ReportInputModel List()
    {
        var data = new DataSet();
        var items = data.Tables.Add("Items");
        items.Columns.Add("Name");
        items.Columns.Add("Amount", typeof(int));
        items.Rows.Add("Pen", 2);
        items.Rows.Add("Ink", 5);
        return new ReportInputModel
        {
            Name = "List",
            Variables = new Dictionary<string, object> { ["Title"] = "Stock" },
            DataSet = data,
        };
    }

    /// <summary>
    /// Passes the render flag through to Generate and decodes the exported bytes as UTF-8.
    /// </summary>
    private static string Text(ReportInputModel input, bool render = true)
    {
        return Encoding.UTF8.GetString(new ReportGeneratorService().Generate(input, StiExportFormat.Text, render));
    }

    [Fact]
    public void Generate_WritesVariablesAndEveryRow()
    {
        Assert.Equal(Stock, Text(List()));
    }

    [Fact]
    public void GenerateReport_GivesRenderedReport()
    {
        using var ms = new MemoryStream();
        new ReportGeneratorService().GenerateReport(List()).ExportDocument(StiExportFormat.Text, ms);
        Assert.Equal(Stock, Encoding.UTF8.GetString(ms.ToArray()));
    }

    [Fact]
    public void RenderFalseExportsNothing_NoInputStillRenders_UnknownNameThrows()
    {
        // Without a render the stub has no output, so the export is empty.
        Assert.Empty(Text(List(), false));
        // With no variables or data, every placeholder becomes empty text, and a line naming an
        // unknown table is still written once.
        Assert.Equal("\n: \n", Text(new ReportInputModel { Name = "List" }));
        Assert.Throws<ArgumentNullException>(() => Text(new ReportInputModel { Name = "Missing" }));
    }

    [Fact]
    public void PreCompileHandlerRunsBeforeCompile_PostDatasetHandlerAfterData()
    {
        // The pre-compile handler can still change the template, but its variables are lost in compiling.
        var input = List();
        input.PreCompileHandler = r =>
        {
            r.Load(new MemoryStream(Encoding.UTF8.GetBytes("{Pre}{Title}: {Items.Name}\n")));
            r["Pre"] = "lost";
        };
        input.PostDatasetHandler = r =>
        {
            r["Title"] = "Post";
            // Clear empties only the synchronized sources, so {Items.Name} can render empty only
            // if this handler runs after Synchronize and before Render.
            r.Dictionary.Clear();
        };
        // "Post" survives because it is set after Compile, while {Pre} is empty because Compile
        // replaced the variables.
        Assert.Equal("Post: \n", Text(input));
    }
}
