/*
 * Gathers file, folder, binary, texture, JSON and encrypted-save helpers around one root folder.
 * Most path arguments are relative, and GetCrossPlatformPath joins them to
 * Application.persistentDataPath before any disk access; String2Txt uses its path as given.
 * Writers first build any missing parent folders through CheckAndCreateDirectory, which expects
 * the relative path and converts it itself. The text and byte readers return null for a missing
 * file. The encrypted save chains ToJson, AESCrypt and CreateFile, and DecryptLoad runs those
 * steps in reverse.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Albevo
{
    public static class DataSaver
    {
        #region basic
        /// <summary>
        /// Joins with '/' and does no normalizing: "Save/a.json" becomes persistentDataPath +
        /// "/Save/a.json".
        /// </summary>
        public static string GetCrossPlatformPath(string filePath)
        {
            //以持久化数据目录作为根目录
            return Application.persistentDataPath + "/" + filePath;
        }
        /// <summary>
        /// 创建文件
        /// </summary>
        /// <param name="path">文件名</param>
        /// <param name="content">写入的内容</param>
        public static void CreateFile(string filePath, string content = "")
        {
            // This runs on the relative path before conversion because CheckAndCreateDirectory
            // adds the root itself. Swapping these two lines would prefix the root twice.
            CheckAndCreateDirectory(filePath);
            filePath = GetCrossPlatformPath(filePath);
            // WriteAllText replaces any existing file.
            File.WriteAllText(filePath, content);
        }

        public static void CreateFile(string filePath, byte[] bytes)
        {
            // Same order as the text overload; WriteAllBytes also overwrites an existing file.
            CheckAndCreateDirectory(filePath);
            filePath = GetCrossPlatformPath(filePath);
            File.WriteAllBytes(filePath, bytes);
        }

        /// <summary>  
        /// 读取文本文件
        /// </summary>  
        /// <param name="path"></param>  
        /// <returns></returns>  
        public static string ReadFile(string filePath)
        {
            filePath = GetCrossPlatformPath(filePath);
            if (File.Exists(filePath))
            {
                return File.ReadAllText(filePath);
            }
            // A missing file yields null rather than an exception, so callers must check the
            // result.
            return null;
        }

        /// <summary>  
        /// 读取文件的字节
        /// </summary>  
        /// <param name="path"></param>  
        /// <returns></returns>  
        public static byte[] ReadBytes(string filePath)
        {
            filePath = GetCrossPlatformPath(filePath);
            if (File.Exists(filePath))
            {
                return File.ReadAllBytes(filePath);
            }
            return null;
        }

        /// <summary>  
        /// filePath :file name + extension,例如test1.ini
        /// 在文件中新插入一行
        /// </summary>  
        /// <param name="path"></param>  
        /// <param name="newText"></param>  
        public static void AppendFile(string filePath, string newLine)
        {
            filePath = GetCrossPlatformPath(filePath);
            if (File.Exists(filePath))
            {
                // Appends newLine exactly as given, with no line break added. It does nothing when
                // the file does not exist, whereas String2Txt creates the file.
                File.AppendAllText(filePath, newLine);
            }
        }

        /// <summary>
        /// Appends content as one line to the text file at filePath, a path from the working
        /// folder (as the editor's "Assets/Resources/..." paths are), creating its folders. Lines
        /// are joined by '\n' with no newline after the last, as the readers split the files.
        /// </summary>
        public static void String2Txt(string content, string filePath)
        {
            // Appends run under RunMinStep.locker. Other code that takes the same lock cannot
            // interleave its writes with this existence check and append.
            lock (RunMinStep.locker)
            {
                string dir = Path.GetDirectoryName(filePath);
                if (!string.IsNullOrEmpty(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                // The separator goes before the new content only when the file already holds
                // bytes, so no trailing '\n' is written: appending "a" and then "b" gives "a\nb".
                bool hasLines = File.Exists(filePath) && new FileInfo(filePath).Length > 0;
                File.AppendAllText(filePath, (hasLines ? "\n" : string.Empty) + content);
            }
        }

        public static void DeleteFile(string filePath)
        {
            filePath = GetCrossPlatformPath(filePath);
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }

        /// <summary>  
        /// 读取文本文件的内容  
        /// </summary>  
        /// <param name="path"></param>  
        /// <returns></returns>  
        public static string[] ReadLines(string filePath)
        {
            filePath = GetCrossPlatformPath(filePath);
            if (File.Exists(filePath))
            {
                // Splits on any line ending; a missing file gives null, not an empty array.
                return File.ReadAllLines(filePath);
            }
            return null;
        }
        #endregion    

        #region directory
        /// <summary>
        /// 创建文件夹
        /// </summary>
        /// <param name="dirPath">文件夹路径</param>
        public static void CreateDirectory(string dirPath)
        {
            dirPath = GetCrossPlatformPath(dirPath);
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
        }

        /// <summary>
        /// 检验并创建filePath目录下的所有的文件夹
        /// </summary>
        /// <param name="filePath">文件夹路径</param>
        /// <returns>返回true代表已经存在，否则不存在并进行创建</returns>
        public static bool CheckAndCreateDirectory(string filePath)
        {
            // GetDirectoryPath keeps the trailing separator, so "Save/Slot1/data.json" gives
            // "Save/Slot1/". A bare file name gives "", which checks the root folder itself.
            string dirPath = GetDirectoryPath(filePath);
            if (ExistsDirectory(dirPath))
            {
                return true;
            }
            // Splitting "Save/Slot1/" gives "Save", "Slot1" and an empty last piece. The loop then
            // builds "Save/" and then "Save/Slot1/", creating each missing prefix from the top
            // down.
            string[] DirPaths = dirPath.Split(new char[] { '/', '\\' });
            int tempLength = DirPaths.Length;
            string tempPath = string.Empty;
            for (int i = 0; i < tempLength; i++)
            {
                tempPath += DirPaths[i] + "/";
                if (!ExistsDirectory(tempPath))
                {
                    CreateDirectory(tempPath);
                    Debug.LogFormat("Directory in {0} is created!", tempPath);
                }
            }
            // False means the folder was absent on entry, not that creation failed; a failing
            // Directory.CreateDirectory throws instead.
            return false;
        }

        /// <summary>
        /// 删除文件夹下的所有文件
        /// </summary>
        /// <param name="dirPath"> 文件夹路径 </param>
        public static void DeleteDirectory(string dirPath)
        {
            // Keeps the relative path because GetFileNamesInDirectory and DeleteFile each add the
            // root themselves.
            string originalP = dirPath;
            dirPath = GetCrossPlatformPath(dirPath);
            if (Directory.Exists(dirPath))
            {
                // Only files directly inside the folder are removed; subfolders, their contents
                // and the folder itself remain.
                string[] dirFileNames = GetFileNamesInDirectory(originalP);//获得文件夹下的所有文件的文件名
                foreach (string file in dirFileNames)
                {
                    DeleteFile(Path.Combine(originalP, file));
                }
            }
        }

        public static bool ExistsDirectory(string dirPath)
        {
            dirPath = GetCrossPlatformPath(dirPath);
            return Directory.Exists(dirPath);
        }

        public static bool ExistsFile(string filePath)
        {
            filePath = GetCrossPlatformPath(filePath);
            return File.Exists(filePath);
        }

        public static string GetFileName(string filePath)
        {
            // LastIndexOf gives -1 when a separator is absent. The max picks whichever of '/' or
            // '\\' comes last, and +1 turns "none" into index 0: both "a\\b/c.txt" and "c.txt"
            // give "c.txt".
            int splitIndex = Mathf.Max(filePath.LastIndexOf('/'), filePath.LastIndexOf('\\'));
            return filePath.Substring(splitIndex + 1);
        }

        public static string GetDirectoryPath(string filePath)
        {
            int splitIndex = Mathf.Max(filePath.LastIndexOf('/'), filePath.LastIndexOf('\\'));
            // Keeps the separator: "a/b/c.txt" gives "a/b/", and a path with no separator gives
            // "".
            return filePath.Substring(0, splitIndex + 1);
        }

        /// <summary>
        /// 将文件路径分为2部分 
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="dir">文件夹地址</param>
        /// <param name="fileName">文件名</param>
        /// <param name="extension">扩展名</param>
        public static void DividePath(string path, out string dir, out string fileName, out string extension)
        {
            dir = GetDirectoryPath(path) + "/";
            string name = GetFileName(path);
            // Splits at the last dot and keeps the dot in the extension: "a/b.tar.gz" gives
            // fileName "b.tar" and extension ".gz". A name without a dot gets an empty extension.
            int splitIndex = name.LastIndexOf('.');
            if (splitIndex >= 0)
            {
                fileName = name.Substring(0, splitIndex);
                extension = name.Substring(splitIndex);
            }
            else
            {
                fileName = name;
                extension = string.Empty;
            }
        }

        /// <summary>
        /// 获得文件夹下的所有文件的路径
        /// </summary>
        /// <param name="dirPath">文件夹路径</param>
        /// <returns>文件路径列表</returns>
        public static string[] GetFullPathInDirectory(string dirPath, string searchPattern = null)
        {
            dirPath = GetCrossPlatformPath(dirPath);
            // Directory.GetFiles returns full paths of the files in the top folder only, and
            // throws when the folder is missing. searchPattern takes '*' and '?' wildcards, for
            // example "*.json".
            return searchPattern == null ? Directory.GetFiles(dirPath) :
                Directory.GetFiles(dirPath, searchPattern);
        }

        /// <summary>
        /// 获得文件夹下的所有文件的名称
        /// </summary>
        /// <param name="dirPath">文件夹路径</param>
        /// <returns>文件名称列表</returns>
        public static string[] GetFileNamesInDirectory(string dirPath, string searchPattern = null)
        {
            string[] files = GetFullPathInDirectory(dirPath, searchPattern);
            // Cuts each full path down to its bare file name through GetFileName.
            return ForeachStrings(files, GetFileName);
        }

        /// <summary>
        /// Maps func over the array into a new array of the same length and leaves the input
        /// unchanged.
        /// </summary>
        public static string[] ForeachStrings(string[] strArray, Func<string, string> func)
        {
            int length = strArray.Length;
            string[] newStrings = new string[length];
            for (int i = 0; i < length; i++)
            {
                newStrings[i] = func(strArray[i]);
            }
            return newStrings;
        }
        #endregion

        public static bool CopyFile(string sourceFileName, string destFileName)
        {
            // Checks the relative path before conversion because ExistsFile adds the root itself.
            if (!ExistsFile(sourceFileName))
            {
                Debug.LogFormat("The file in {0} is not existed", sourceFileName);
                return false;
            }
            sourceFileName = GetCrossPlatformPath(sourceFileName);
            destFileName = GetCrossPlatformPath(destFileName);
            // Copies without overwriting, so an existing destination makes File.Copy throw. The
            // destination's folder is not created here.
            File.Copy(sourceFileName, destFileName);
            return true;
        }

        public static byte[] ToBytes(object data)
        {
            // BinaryFormatter stores the whole object graph with its type information. The data
            // and every object it references must be marked [Serializable], or Serialize throws.
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            bf.Serialize(ms, data);

            byte[] bytes = ms.ToArray();

            ms.Close();
            return bytes;
        }

        public static object FromBytes(byte[] bytes)
        {
            MemoryStream ms = new MemoryStream(bytes);
            BinaryFormatter bf = new BinaryFormatter();
            // Returns the object as whatever type was stored; callers cast it.
            object data = bf.Deserialize(ms);

            ms.Close();
            return data;
        }


        public static void SaveData(object data, string filePath)
        {
            // Folders are built from the relative path before conversion, as in CreateFile. The
            // FileStream below uses FileMode.Create, which truncates an existing file, so each
            // save replaces the last.
            CheckAndCreateDirectory(filePath);
            filePath = GetCrossPlatformPath(filePath);

            using FileStream fs = new FileStream(filePath, FileMode.Create);
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(fs, data);
            fs.Close();
        }

        public static T LoadData<T>(string filePath)
        {
            // The cast throws InvalidCastException when the stored object is of another type.
            return (T)LoadData(filePath);
        }

        public static object LoadData(string filePath)
        {
            // There is no existence check here. The FileMode.Open stream below throws
            // FileNotFoundException for a missing file, unlike ReadFile, which returns null.
            filePath = GetCrossPlatformPath(filePath);

            using FileStream fs = new FileStream(filePath, FileMode.Open);
            BinaryFormatter bf = new BinaryFormatter();
            object data = bf.Deserialize(fs);

            fs.Close();
            return data;
        }

        #region texture
        public static Texture2D ToTextrue2D(RenderTexture renderTex)
        {
            //创建一个和Rendertexture 大小相同的Texture类。 
            int width = renderTex.width;
            int height = renderTex.height;
            // The texture matches the source size and has no mipmaps, so the ReadPixels call in
            // SaveRenderTextureTo fills it completely.
            Texture2D targetT2D = new Texture2D(width, height, TextureFormat.ARGB32, false);

            SaveRenderTextureTo(renderTex, targetT2D);

            return targetT2D;
        }

        public static void SaveRenderTextureTo(RenderTexture renderTex, Texture2D targetT2D)
        {
            //执行RenderToTexure 后的Render Texture 就是一当前的Render Texture....  
            RenderTexture pre = RenderTexture.active;
            // ReadPixels reads from whichever RenderTexture is active, so renderTex is made active
            // for the copy. The previous one is restored afterwards.
            RenderTexture.active = renderTex;

            //将当前Render Texture 中的RGB （截屏）数据复制到目标Texture中。 
            targetT2D.ReadPixels(new Rect(0, 0, renderTex.width, renderTex.height), 0, 0);
            // Apply uploads the pixels read into CPU memory to the GPU; without it, the texture
            // would still draw its old contents.
            targetT2D.Apply();

            //重置操作  
            RenderTexture.active = pre;
        }

        public static void SaveTexture2D(Texture2D t2d, string path)
        {
            // Writes the PNG bytes through CreateFile, so path is relative to the persistent root
            // and its folders are created.
            CreateFile(path, t2d.EncodeToPNG());
        }

        public static Texture2D SaveRenderTexture(RenderTexture renderTex, string savePath)
        {
            Texture2D targetT2D = ToTextrue2D(renderTex);
            SaveTexture2D(targetT2D, savePath);
            return targetT2D;
        }

        public static Texture2D LoadTexture2D(string path)
        {
            // A missing file gives null here rather than an empty texture.
            byte[] bytes = ReadBytes(path);
            if (bytes == null)
            {
                return null;
            }
            //创建一个新的  
            Texture2D targetT2D = new Texture2D(2, 2);
            // LoadImage decodes PNG or JPG bytes and resizes the 2x2 placeholder texture to the
            // image's dimensions.
            targetT2D.LoadImage(bytes);
            return targetT2D;
        }
        #endregion

        #region Json
        /// <summary>
        /// 转换为Json
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ToJson(object obj)
        {
            // Uses Newtonsoft.Json with default settings: public fields and properties, no type
            // names and no indentation.
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// 从json转换为T类型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="json"></param>
        /// <returns></returns>
        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static object FromJson(string json, Type type)
        {
            return JsonConvert.DeserializeObject(json, type);
        }

        /// <summary>
        /// json转换为字典
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static Dictionary<string, object> JsonToDictionary(string json)
        {
            return JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
        }

        /// <summary>
        /// json转换为字典(支持嵌套)
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static Dictionary<string, object> JsonToDictionaries(string json)
        {
            // With object as the value type, Newtonsoft leaves nested JSON objects as JObject and
            // arrays as JArray. Only the JObject values are converted below.
            Dictionary<string, object> dic = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
            // Keys are collected first and replaced in a second pass, so the dictionary is not
            // modified while its Keys are being enumerated.
            List<string> change = new List<string>();

            foreach (string key in dic.Keys)
            {
                if (dic[key] is JObject)
                {
                    change.Add(key);
                }
            }
            foreach (string key in change)
            {
                // Each nested object is turned back into text and parsed recursively, so
                // {"a":{"b":1}} yields a dictionary whose "a" value is itself a dictionary.
                // Objects inside arrays stay JObject.
                dic[key] = JsonToDictionaries(dic[key].ToString());
            }

            return dic;
        }

        /// <summary>
        /// 字典转换为json
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        public static string DictionaryToJson(Dictionary<string, object> dic)
        {
            return JsonConvert.SerializeObject(dic);
        }

        /// <summary>
        /// 根据pairFormat输出XML文件中的节点内的键值对
        /// pairFormat的格式为 pairIndex1{0},pairIndex2{1} ，例如 " [{0},{1}] "
        /// </summary>
        /// <param name="dic"></param>
        /// <param name="pair"></param>
        public static void PrintDictionary(IDictionary dic, string pairFormat = " [{0},{1}] ")
        {
            Debug.Log(GetDictionaryString(dic, pairFormat));
        }

        public static string GetDictionaryString(IDictionary dic, string pairFormat = " [{0},{1}] ")
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            foreach (object key in dic.Keys)
            {
                object value = dic[key];
                if (value is IDictionary)
                {
                    // Nested dictionaries are rendered recursively in place of the value. With the
                    // default format, {a:1, b:{c:2}} gives "{ [a,1]  [b,{ [c,2] }] }".
                    sb.AppendFormat(pairFormat, key, GetDictionaryString(value as IDictionary, pairFormat));
                }
                else
                {
                    sb.AppendFormat(pairFormat, key, value);
                }
            }
            sb.Append("}");
            return sb.ToString();
        }
        #endregion

        #region 加密
        public static string Encrypt(string toEncrypt)
        {
            return AESCrypt.Encrypt(toEncrypt);
        }
        public static string Decrypt(string toDecrypt)
        {
            return AESCrypt.Decrypt(toDecrypt);
        }

        /// <summary>
        /// 加密数据并保存
        /// </summary>
        /// <param name="data">数据</param>
        /// <param name="filePath">文件相对路径</param>
        public static void EncryptSave(object data, string filePath)
        {
            string json = ToJson(data);
            // The file holds AESCrypt's Base64 text. DecryptLoad later decrypts it with the key
            // taken from the current device's identifier.
            CreateFile(filePath, Encrypt(json));
        }

        /// <summary>
        /// 加密读取数据并生成对应类
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="filePath">加密的保存路径</param>
        /// <returns>该类型的实例</returns>
        public static T DecryptLoad<T>(string filePath)
        {
            // A missing file yields default(T), which is null for reference types, instead of an
            // exception.
            if (ExistsFile(filePath))
            {
                string file = ReadFile(filePath);
                string json = Decrypt(file);
                return FromJson<T>(json);
            }
            return default(T);
        }

        public static object DecryptLoad(string filePath, Type dataType)
        {
            // There is no existence check here. For a missing file ReadFile returns null, and the
            // Base64 decode in AESCrypt then throws.
            string file = ReadFile(filePath);
            string json = Decrypt(file);
            return FromJson(json, dataType);
        }
        #endregion

        #region Extension

        public static string GetLastSubString(this string str, char divChar)
        {
            int index = str.LastIndexOf(divChar);
            // A divider at index 0 does not count as a split, so ".x" is returned whole.
            // "Dalrero.Generic.LanguageManager" gives "LanguageManager".
            return index > 0 ? str.Substring(index + 1) : str;
        }

        public static Component CreateComponentObject(Type componentType)
        {
            // The new GameObject is named after the type's short name, for example
            // "MessageManager".
            string typeName = componentType.ToString().GetLastSubString('.');
            GameObject obj = new GameObject(typeName);
            return obj.AddComponent(componentType);
        }

        public static string GetTypeName<T>()
        {
            string className = typeof(T).ToString();
            return GetLastSubString(className, '.');
        }
        #endregion
    }
}
