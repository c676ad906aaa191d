using System;
using System.Data;
using System.Globalization;

/// <summary>
/// Works out the arithmetic of a skill or effect description formula, e.g. "10*2+5".
/// </summary>
public class Calculator
{
    private DataTable mTable = new DataTable();

    public float Calculate(string formula)
    {
        return Convert.ToSingle(mTable.Compute(formula, null), CultureInfo.InvariantCulture);
    }
}
