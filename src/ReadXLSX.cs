/*
 * Turns Excel workbook bytes into an NPOI XSSFWorkbook, a step Localizer also calls. ContextRead,
 * run from the component's context menu, prints every cell of the first sheet of the assigned
 * asset, row by row.
 */
using UnityEngine;
using NPOI.SS.UserModel;
using System.IO;
using NPOI.XSSF.UserModel;

public class ReadXLSX : MonoBehaviour
{
    public TextAsset localization;

    void Start()
    {
    }

    [ContextMenu("ReadFile")]
    public void ContextRead()
    {
        XSSFWorkbook workbook = ByteArrayToObject(localization.bytes);

        ISheet sheet = workbook.GetSheetAt(0); //get first sheet

        print("NumberOfSheets " + workbook.NumberOfSheets);

        for (int row = sheet.FirstRowNum; row <= sheet.LastRowNum; row++)
        {
            if (sheet.GetRow(row) == null) // a blank row has no row object
            {
                continue;
            }

            for (int col = sheet.GetRow(row).FirstCellNum; col < sheet.GetRow(row).LastCellNum; col++)
            {
                print(sheet.GetRow(row).GetCell(col) + " ");
            }

            print("---------------------------\n");
        }
    }

    public static XSSFWorkbook ByteArrayToObject(byte[] arrBytes)
    {

        using (var memStream = new MemoryStream(arrBytes))
        {
            return new XSSFWorkbook(memStream);
        }
    }

    void Update()
    {

    }
}
