/*
 * Stores and loads binary-serialized values as files directly under the persistent data path, one
 * file per key. Every method turns the caller's key into a file name with StringToSHA256, so the
 * same key always reaches the same file and the key text never shows in the file name.
 */
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Serialization;
using UnityEngine;

public static class Data
{
    public static string SaveDataPath { get; private set; } = Application.persistentDataPath;

    /// <summary>
    /// The folder is created when absent, then any existing file for the key is overwritten.
    /// </summary>
    public static void Save<T>(string filename, T data)
    {
        string hashedFilename = StringToSHA256(filename);
        string fullPath = Path.Combine(SaveDataPath, hashedFilename);

        if (!Directory.Exists(SaveDataPath))
        {
            Directory.CreateDirectory(SaveDataPath);
        }

        // The hash holds no path separators, so this directory is SaveDataPath itself.
        Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
        BinarySerializer.Serialize(fullPath, data);
    }
    
    public static T Read<T>(string filename, T @default = default)
    {
        string hashedFilename = StringToSHA256(filename);
        string fullPath = Path.Combine(SaveDataPath, hashedFilename);

        if (!File.Exists(fullPath))
        {
            return @default;
        }

        return BinarySerializer.Deserialize<T>(fullPath);
    }

    // Reads the saved data from the specified file and then removes the file from the system.
    public static T ReadAndRemove<T>(string filename, T @default = default)
    {
        string hashedFilename = StringToSHA256(filename);
        string fullPath = Path.Combine(SaveDataPath, hashedFilename);

        if (!File.Exists(fullPath))
        {
            return @default;
        }

        // The file is deleted only after deserialization returns, so if it throws, the file stays.
        T val = BinarySerializer.Deserialize<T>(fullPath);

        if (File.Exists(fullPath))
        {
            File.Delete(fullPath);
        }

        return val;
    }

    public static void Remove(string filename)
    {
        string hashedFilename = StringToSHA256(filename);
        string fullPath = Path.Combine(SaveDataPath, hashedFilename);

        if (File.Exists(fullPath))
        {
            File.Delete(fullPath);
        }
    }

    /// <summary>
    /// Deletes every file directly in the folder, including files not written by Save, except those
    /// named with the hash of a given key; subfolders stay. Passing no keys deletes all files.
    /// </summary>
    public static void RemoveAll(params string[] exceptions)
    {
        if (Directory.Exists(SaveDataPath))
        {
            var except = exceptions.Select(filename => StringToSHA256(filename)).ToHashSet();

            foreach (var file in Directory.GetFiles(SaveDataPath))
            {
                if (!except.Contains(Path.GetFileName(file))) File.Delete(file);
            }
        }
    }

    /// <summary>
    /// Checks existence only, not whether the file deserializes.
    /// </summary>
    public static bool Has(string filename)
    {
        string hashedFilename = StringToSHA256(filename);
        string fullPath = Path.Combine(SaveDataPath, hashedFilename);

        return File.Exists(fullPath);
    }

    /// <summary>
    /// Each of the 32 hash bytes becomes two lowercase hex digits, giving a 64-character name; a
    /// byte of 10 becomes "0a".
    /// </summary>
    public static string StringToSHA256(string data)
    {
        using (SHA256 sha256 = SHA256.Create())
        {
            byte[] bytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(data));
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < bytes.Length; i++)
            {
                sb.Append(bytes[i].ToString("x2"));
            }

            return sb.ToString();
        }
    }
}
