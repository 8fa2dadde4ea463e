/*
 * Carries what a report build needs: the template name, variable values, a DataSet, and two hooks
 * called at fixed points.
 */
using Stimulsoft.Report;
using System;
using System.Collections.Generic;
using System.Data;

namespace VelreRex.Application.Reports.Models
{
    public class ReportInputModel
    {
        public string Name { get; set; }
        public Dictionary<string, object> Variables { get; set; }
        public DataSet DataSet { get; set; }

        public Action<StiReport> PreCompileHandler { get; set; }
        public Action<StiReport> PostDatasetHandler { get; set; }
    }
}
