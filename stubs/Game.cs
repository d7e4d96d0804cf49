// Stand-in for the 7 Days to Die dedicated server (Assembly-CSharp) and UnityEngine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace UnityEngine
{
    /// <summary>
    /// Empty in this stub, unlike Unity's MonoBehaviour, which carries component members such as
    /// enabled and StartCoroutine.
    /// </summary>
    public class MonoBehaviour
    {
    }
}

public abstract class ModApiAbstract
{
}

public class Mod
{
    public ModApiAbstract ApiInstance;
}

public static class ModManager
{
    private static Dictionary<string, Mod> mods = new Dictionary<string, Mod>();

    public static Mod GetMod(string _name)
    {
        return mods[_name];
    }

    public static void LoadMod(string _folder)
    {
        XmlDocument modInfo = new XmlDocument();
        modInfo.Load(Path.Combine(_folder, "ModInfo.xml"));
        string name = modInfo.SelectSingleNode("/xml/ModInfo/Name/@value").Value;
        foreach (Type type in Assembly.LoadFrom(Path.Combine(_folder, name + ".dll")).GetTypes())
        {
            if (type.IsSubclassOf(typeof(ModApiAbstract)))
            {
                Mod mod = new Mod();
                mod.ApiInstance = (ModApiAbstract)Activator.CreateInstance(type);
                mods[name] = mod;
            }
        }
    }
}

public class ClientInfo
{
    public string playerId;
    public string playerName;
}

public class EntityPlayer : UnityEngine.MonoBehaviour
{
}

public static class ConnectionManager
{
    public static List<ClientInfo> Clients = new List<ClientInfo>();
}

public enum EnumGameMessages
{
    Chat
}

public class GameManager
{
    public static GameManager Instance = new GameManager();

    public void GameMessageServer(ClientInfo _cInfo, EnumGameMessages _type, string _msg, string _mainName)
    {
        Console.WriteLine("[all] " + _mainName + ": " + _msg);
    }
}

public static class Log
{
    public static void Out(string _msg)
    {
        Console.WriteLine(_msg);
    }
}
