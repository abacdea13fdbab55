using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Keeps an int-to-int map as a JSON object of strings under one player prefs key. Reads first
/// re-sync the cache whenever the stored string differs from it. Each write re-encodes the whole
/// map and saves prefs immediately.
/// </summary>
public class PlayerPrefsIntPairDictionary
{
    private Dictionary<string, string> _data;
    private string _stringData;
    private string _key;

    public PlayerPrefsIntPairDictionary(string prefsKeyName)
    {
        _key = prefsKeyName;
        SetupData();
    }

    public Dictionary<string, string> Data
    {
        get
        {
            SetupData();
            return _data;
        }
    }

    public int this[int i]
    {
        get
        {
            SetupData();
            // Missing ids read as 0; stored values go through int.Parse.
            return _data.ContainsKey(i.ToString()) ? int.Parse(_data[i.ToString()]) : 0;
        }
        set
        {
            // The setter does not re-sync from prefs, and after Clear it starts from an empty map.
            if (_data == null) {
                _data = new Dictionary<string, string>();
            }

            _data[i.ToString()] = value.ToString();
            _stringData = MiniJSON.jsonEncode(_data);

            PlayerPrefsExt.SetString(_key, _stringData);
            PlayerPrefsExt.Save();
        }
    }

    public void Clear()
    {
        _data = null;
        _stringData = null;
        PlayerPrefsExt.DeleteKey(_key);
        PlayerPrefsExt.Save();
    }

    private void SetupData()
    {
        var data = PlayerPrefsExt.GetString(_key);
        
        // An empty cache always triggers a re-parse; otherwise parsing happens only when the
        // stored string has changed.
        if (string.IsNullOrEmpty(_stringData) || _stringData != data) {
            _stringData = data;

            if (string.IsNullOrEmpty(_stringData)) {
                _data = new Dictionary<string, string>();
            } else {
                _data = MiniJsonExtensions.HashtableToDictionary<string, string>(MiniJsonExtensions.hashtableFromJson(_stringData));
            }
        }
    }
}
