using Fungus;

/* Implement this on a Monobehaviour if it can convert Spreadsheet commands to Fungus commands. */

public interface SpreadsheetFungusCommandConverter
{
    /// <summary>
    /// This returns nothing, so the implementer must keep any command it builds.
    /// </summary>
    void ConvertFrom(SpreadSheetFungusCommand command);
}
