using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// One row of a data table; UID is the key Table.Find looks up.
/// </summary>
public interface BaseData
{
    int UID { get; }
    void PostLoad();
}

[Serializable]
public class TableAsset<T> where T : BaseData
{
    public List<T> rows = new List<T>();
}

/// <summary>
/// Rows of Resources/Table/&lt;type name&gt;.json, loaded once on first use.
/// </summary>
public static class Table<T> where T : BaseData
{
    private static List<T> _values;
    private static Dictionary<int, T> _byUid;

    public static List<T> values
    {
        get
        {
            if (_values == null)
            {
                TextAsset asset = Resources.Load<TextAsset>("Table/" + typeof(T).Name);
                _values = JsonConvert.DeserializeObject<TableAsset<T>>(asset.text).rows;
                foreach (T row in _values)
                {
                    row.PostLoad();
                }
                _byUid = _values.ToDictionary(row => row.UID);
            }
            return _values;
        }
    }

    public static T Find(int uid)
    {
        T row;
        return values != null && _byUid.TryGetValue(uid, out row) ? row : default(T);
    }
}
