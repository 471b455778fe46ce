// Stand-in for Steamworks.NET's callback structs and Callback<T>: handlers registered with Callback<T>.Create are
// called when the Steam client stand-in posts a result of that type (right away: the code never pumps callbacks).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }

    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserStatsStored_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }

    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        static readonly List<Callback<T>> registered = new List<Callback<T>>();
        readonly DispatchDelegate func;

        static Callback()
        {
            SteamAPI.resets += registered.Clear;
        }

        Callback(DispatchDelegate func)
        {
            this.func = func;
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            Callback<T> callback = new Callback<T>(func);
            registered.Add(callback);
            return callback;
        }

        /// <summary>Unregisters the handler, as Steamworks.NET's Dispose does.</summary>
        public void Dispose()
        {
            registered.Remove(this);
        }

        /// <summary>Calls every registered handler; as Steamworks.NET does, a throwing handler is logged.</summary>
        internal static void Post(T result)
        {
            foreach (Callback<T> callback in registered.ToArray())
            {
                try
                {
                    callback.func(result);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
