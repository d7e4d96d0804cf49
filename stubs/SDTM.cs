// Stand-in for the SDTM server mod: chat commands, permissions, events, player, colour and file helpers.
using System;
using System.Collections.Generic;
using System.IO;

namespace SDTM
{
    public class API
    {
        public static API Instance = new API();
        public static Permissions Permissions = new Permissions();
        public static Events Events = new Events();

        private Dictionary<string, Action<List<string>, ClientInfo>> handlers = new Dictionary<string, Action<List<string>, ClientInfo>>();
        private Dictionary<string, string> permissionNodes = new Dictionary<string, string>();

        public void RegisterChatCommand(string _name, string _description, string _help, Action<List<string>, ClientInfo> _handler, string _permission)
        {
            handlers[_name] = _handler;
            permissionNodes[_name] = _permission;
        }

        public void ChatMessage(ClientInfo _cInfo, string _msg)
        {
            List<string> args = new List<string>(_msg.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            if (args.Count == 0 || !args[0].StartsWith("!") || !handlers.ContainsKey(args[0].Substring(1)))
            {
                return;
            }
            string name = args[0].Substring(1);
            args.RemoveAt(0);
            if (Permissions.GroupHasPermission(Permissions.DefaultRegularGroupName, permissionNodes[name]))
            {
                handlers[name](args, _cInfo);
            }
            else
            {
                PlayerUtils.SendChatMessageAs(_cInfo, COLORS.ColorError("You may not use !" + name), COLORS.ColorModName("SDTM"));
            }
        }
    }

    public class Permissions
    {
        public string DefaultRegularGroupName = "regular";
        private Dictionary<string, bool> nodes = new Dictionary<string, bool>();

        public void SetGroupPermission(string _group, string _node, bool _allowed)
        {
            nodes[_group + ":" + _node] = _allowed;
        }

        public bool GroupHasPermission(string _group, string _node)
        {
            foreach (KeyValuePair<string, bool> entry in nodes)
            {
                if (entry.Value && (entry.Key == _group + ":" + _node || (entry.Key.EndsWith(".*") && (_group + ":" + _node).StartsWith(entry.Key.TrimEnd('*')))))
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class Events
    {
        public Action<ClientInfo, ClientInfo> OnPlayerKilledByPlayer;
    }

    public static class PlayerUtils
    {
        public static ClientInfo GetClientInfo(string _nameOrId)
        {
            foreach (ClientInfo ci in ConnectionManager.Clients)
            {
                if (ci.playerName == _nameOrId || ci.playerId == _nameOrId)
                {
                    return ci;
                }
            }
            return null;
        }

        public static EntityPlayer GetEntityPlayer(string _nameOrId)
        {
            return GetClientInfo(_nameOrId) == null ? null : new EntityPlayer();
        }

        public static void SendChatMessageAs(ClientInfo _cInfo, string _msg, string _name)
        {
            Console.WriteLine("[" + _cInfo.playerName + "] " + _name + ": " + _msg);
        }
    }

    public static class COLORS
    {
        public static string DEFAULT = "[-]";

        public static string ColorModName(string _text)
        {
            return "[FFA500]" + _text + DEFAULT;
        }

        public static string ColorError(string _text)
        {
            return "[FF0000]" + _text + DEFAULT;
        }
    }

    public static class FileUtils
    {
        public static string GetCurrentWorldModSaveDir()
        {
            return Path.Combine(Directory.GetCurrentDirectory(), "Saves", "World");
        }

        public static bool ensureDirectoryExists(string _path)
        {
            return Directory.CreateDirectory(_path).Exists;
        }
    }
}
