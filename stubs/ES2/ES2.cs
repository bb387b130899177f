// Stand-in for Easy Save 2's ES2 static class: values kept as JSON in real files under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

/// <summary>
/// An identifier is "file?tag=name" or a plain file name. Each file holds one JSON object of
/// tag to value (a plain name uses the empty tag), so saved values survive a restart.
/// </summary>
public static class ES2
{
    public static bool Exists(string identifier)
    {
        string path, tag;
        Parse(identifier, out path, out tag);
        if (!File.Exists(path))
            return false;
        if (tag == "")
            return true;
        return ReadFile(path).ContainsKey(tag);
    }

    public static void Save<T>(T param, string identifier)
    {
        Write(identifier, JsonSerializer.SerializeToNode(param));
    }

    /// <summary>A three-dimensional array: its lengths and its items in row-major order.</summary>
    public static void Save<T>(T[,,] param, string identifier)
    {
        var data = new List<T>();
        foreach (T item in param)
            data.Add(item);
        var node = new JsonObject
        {
            ["dims"] = new JsonArray(param.GetLength(0), param.GetLength(1), param.GetLength(2)),
            ["data"] = JsonSerializer.SerializeToNode(data),
        };
        Write(identifier, node);
    }

    public static T Load<T>(string identifier)
    {
        return Read(identifier).Deserialize<T>();
    }

    public static List<T> LoadList<T>(string identifier)
    {
        return Read(identifier).Deserialize<List<T>>();
    }

    public static T[,,] Load3DArray<T>(string identifier)
    {
        JsonNode node = Read(identifier);
        int[] dims = node["dims"].Deserialize<int[]>();
        List<T> data = node["data"].Deserialize<List<T>>();
        var array = new T[dims[0], dims[1], dims[2]];
        int n = 0;
        for (int i = 0; i < dims[0]; i++)
            for (int j = 0; j < dims[1]; j++)
                for (int k = 0; k < dims[2]; k++)
                    array[i, j, k] = data[n++];
        return array;
    }

    /// <summary>A plain name deletes the file; a tagged one removes that tag from its file.</summary>
    public static void Delete(string identifier)
    {
        string path, tag;
        Parse(identifier, out path, out tag);
        if (!File.Exists(path))
            return;
        if (tag == "")
        {
            File.Delete(path);
            return;
        }
        JsonObject file = ReadFile(path);
        file.Remove(tag);
        File.WriteAllText(path, file.ToJsonString());
    }

    static void Parse(string identifier, out string path, out string tag)
    {
        string file = identifier;
        tag = "";
        int q = identifier.IndexOf('?');
        if (q >= 0)
        {
            file = identifier.Substring(0, q);
            foreach (string part in identifier.Substring(q + 1).Split('&'))
            {
                if (part.StartsWith("tag="))
                    tag = part.Substring(4);
            }
        }
        path = Path.Combine(UnityEngine.Application.persistentDataPath, file);
    }

    static JsonObject ReadFile(string path)
    {
        return JsonNode.Parse(File.ReadAllText(path)).AsObject();
    }

    static JsonNode Read(string identifier)
    {
        string path, tag;
        Parse(identifier, out path, out tag);
        if (!File.Exists(path))
            throw new FileNotFoundException("ES2: no saved file for \"" + identifier + "\"", path);
        JsonObject file = ReadFile(path);
        if (!file.ContainsKey(tag))
            throw new KeyNotFoundException("ES2: no tag \"" + tag + "\" in \"" + identifier + "\"");
        return file[tag];
    }

    static void Write(string identifier, JsonNode value)
    {
        string path, tag;
        Parse(identifier, out path, out tag);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        JsonObject file = (tag != "" && File.Exists(path)) ? ReadFile(path) : new JsonObject();
        file[tag] = value;
        File.WriteAllText(path, file.ToJsonString());
    }
}
