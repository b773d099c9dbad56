// Stand-in for Microsoft Excel's interop assembly (part of the Excel stand-in): the two pivot
// enums that 002's embedded Excel interfaces (src/Microsoft/Office/Interop/Excel/Excel.cs) use,
// with Excel's values.
namespace Microsoft.Office.Interop.Excel
{
    public enum XlPivotFieldOrientation
    {
        xlHidden = 0,
        xlRowField = 1,
        xlColumnField = 2,
        xlPageField = 3,
        xlDataField = 4
    }

    public enum XlPivotTableSourceType
    {
        xlScenario = 4,
        xlConsolidation = 3,
        xlDatabase = 1,
        xlExternal = 2,
        xlPivotTable = -4148
    }
}
