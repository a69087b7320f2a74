/*
 * Turns rows of a key/value table into a dictionary from column 0 to column 1. Rows with fewer
 * than two columns are skipped, and a repeated key throws from Add.
 */
using UnityEngine;
using System.Collections.Generic;

public class CDataInitConst
{
    private Dictionary<string, string> data;
    public CDataInitConst(List<string[]> input)
    {
        data = new Dictionary<string, string>();
        foreach(string[] line in input)
        {
            if (line.Length < 2)
                continue;
            data.Add(line[0], line[1]);

        }

    }

    public Dictionary<string, string> DataConst
    {
        get { return data; }
        set { data = value; }
    }

}
