/*
 * Writes a list of string triples into a new hidden Excel workbook through COM automation, builds
 * a pivot table from them on a second sheet, and saves the workbook to disk. Callers set file and
 * resultls, then call CreateExcelFile. That method starts Excel, fills the first sheet, then lays
 * out and configures the pivot table and saves. It finishes by calling exClose, which shuts Excel
 * down using the same app and wb fields.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using Microsoft.Office.Interop.Excel;
using Excel = Microsoft.Office.Interop.Excel;
using System.Windows.Forms;

namespace MT_Normalizer
{
    public class SearchTMExcelCla : Common
    {
        /// <summary>
        /// Holds Type.Missing, set in the constructor, and is passed wherever an optional COM
        /// argument is left out.
        /// </summary>
        private object miss;
        private Excel.Application app;
        private Excel.Workbook wb;
        private Excel.Worksheet sheet1;
        private Excel.Worksheet sheet2;
        private string _file;
        /// <summary>
        /// Each inner list needs at least three elements, since indexes 0 to 2 are read; a shorter
        /// list throws ArgumentOutOfRangeException.
        /// </summary>
        private List<List<string>> _resultls;

        public string file
        {
            get
            {
                return _file;
            }
            set
            {
                _file = value;
            }
        }

        public List<List<string>> resultls
        {
            get
            {
                return _resultls;
            }
            set
            {
                _resultls = value;
            }
        }

        public void CreateExcelFile()
        {
            // Calls the inherited killProcess with a looked-up name before any file or Excel work
            // begins.
            killProcess(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(12002));
            if (File.Exists(file))
            {
                File.Delete(file);
            }
            // Excel is started late-bound from a COM class id via Activator, not through a ProgID.
            Type type = Type.GetTypeFromCLSID(new Guid(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(12016)));
            app = (Excel.Application)Activator.CreateInstance(type);
            app.Visible = false;
            this.wb = app.Workbooks.Add(this.miss);
            this.sheet1 = this.wb.Sheets[1];
            this.sheet1.Name = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(12092);
            // The second sheet is inserted after the first.
            this.sheet2 = this.wb.Worksheets.Add(Type.Missing, this.sheet1, Type.Missing, Type.Missing);
            this.sheet2.Name = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(12104);
            // sheetrow counts only rows actually written, so skipped entries leave no gaps. It is
            // incremented before writing because Excel rows start at 1; keeping entries 0 and 2
            // fills rows 1 and 2.
            int sheetrow = 0;
            for (int i = 0; i < this.resultls.Count; i++)
            {
                if (this.resultls[i][2] != vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(12124))
                {
                    sheetrow++;
                    this.sheet1.Cells[sheetrow, 1] = this.resultls[i][0];
                    this.sheet1.Cells[sheetrow, 2] = this.resultls[i][1];
                    this.sheet1.Cells[sheetrow, 3] = this.resultls[i][2];
                }
            }
            int row = this.sheet1.Cells.SpecialCells(XlCellType.xlCellTypeLastCell, this.miss).Row;
            int column = this.sheet1.Cells.SpecialCells(XlCellType.xlCellTypeLastCell, this.miss).Column;
            string PivotTableTargetRange = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(12130) + row + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(12156) + column;
            PivotCaches pivotCaches = this.wb.PivotCaches();
            pivotCaches.Add(XlPivotTableSourceType.xlDatabase, PivotTableTargetRange).CreatePivotTable("", vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(12162), this.miss, this.miss);
            this.wb.GetType().InvokeMember(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(12192), System.Reflection.BindingFlags.InvokeMethod, null, this.wb, new object[]
            {
                this.miss, this.miss, this.sheet2.Cells[1, 1], this.miss,
                this.miss, this.miss, this.miss, this.miss,
                this.miss, this.miss, this.miss, this.miss,
                this.miss, this.miss, this.miss, this.miss
            });
            Excel.Range range = (Excel.Range)this.sheet2.Cells[1, 1];
            range.Select();
            Excel.PivotTable pivotTable = (Excel.PivotTable)((_Worksheet)this.sheet2).PivotTables(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(12162));
            // Two fields become row fields with set positions, and the third becomes the data
            // field.
            Excel.PivotField pivotField = (Excel.PivotField)pivotTable.PivotFields(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(11168));
            pivotField.Orientation = Excel.XlPivotFieldOrientation.xlRowField;
            pivotField.Position = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(12228);
            pivotField = (Excel.PivotField)pivotTable.PivotFields(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(11180));
            pivotField.Orientation = Excel.XlPivotFieldOrientation.xlRowField;
            pivotField.Position = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(12234);
            pivotField = (Excel.PivotField)pivotTable.PivotFields(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(11206));
            pivotField.Orientation = Excel.XlPivotFieldOrientation.xlDataField;
            this.sheet2.Columns.AutoFit();
            this.sheet1.Columns.AutoFit();
            range = (Excel.Range)this.sheet2.Cells[2, 1];
            range.Select();
            // Turning alerts off keeps the sheet Delete below and SaveAs from stopping on a
            // prompt.
            this.app.DisplayAlerts = false;
            // Worksheets is 1-based, hence j + 1.
            for (int j = 0; j < this.wb.Worksheets.Count; j++)
            {
                if (this.wb.Worksheets[j + 1].Name == vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(12252))
                {
                    this.wb.Worksheets[j + 1].Delete();
                }
            }
            this.wb.SaveAs(file, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            exClose();
        }

        /// <summary>
        /// Runs only after SaveAs. It closes the workbook, quits Excel, releases the application's
        /// COM object, clears the fields and forces a collection so remaining COM wrappers can be
        /// freed.
        /// </summary>
        private void exClose()
        {
            this.wb.Close(true, this.miss, this.miss);
            this.app.Quit();
            Marshal.ReleaseComObject(this.app);
            this.wb = null;
            this.app = null;
            GC.Collect();
        }

        public SearchTMExcelCla()
        {
            this.miss = Type.Missing;
        }
    }
}
