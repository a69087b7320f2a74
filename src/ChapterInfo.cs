/*
 * Indexes generator rows by GenType and answers lookups by generator id or by chapter.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChapterInfo
{
    Dictionary<int, GeneratorInfo> generatorInfos;

    public ChapterInfo()
    {
        generatorInfos = new Dictionary<int, GeneratorInfo>();
    }

    public ChapterInfo(List<string[]> data)
    {
        generatorInfos = new Dictionary<int, GeneratorInfo>();
        AddRecord(data);
    }

    /// <summary>
    /// Rows that GeneratorInfo rejects (fewer than 10 columns) are skipped, and a repeated GenType
    /// throws from Add. The method can be called again to append more rows.
    /// </summary>
    public void AddRecord(List<string[]> data)
    {
        for (int i = 0, n = data.Count; i < n; i++)
        {
            GeneratorInfo info = new GeneratorInfo(data[i]);
            if (info.IsLoaded)
                generatorInfos.Add(info.GenType, info);
        }
    }

    /// <summary>
    /// Returns null for an unknown id.
    /// </summary>
    public GeneratorInfo GetGeneratorInfo(int genId)
    {
        GeneratorInfo generatorInfo = null;
        if (generatorInfos.ContainsKey(genId))
        {
            generatorInfo = generatorInfos[genId];
        }
        return generatorInfo;
    }

    /// <summary>
    /// Scans every generator and keeps those whose GenType maps to chapterId through
    /// CGenerator.GetChapterId. The result follows dictionary enumeration order.
    /// </summary>
    public List<GeneratorInfo> GetGeneratorsByChapter(int chapterId)
    {
        List<GeneratorInfo> result = new List<GeneratorInfo>();
        foreach (var value in generatorInfos.Values)
        {
            if (CGenerator.GetChapterId(value.GenType) == chapterId)
                result.Add(value);
        }

        return result;
    }
}
