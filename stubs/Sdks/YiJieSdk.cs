// Stand-in for the YiJie channel SDK (sign-in, payment, exit). Sign-in succeeds with a local account; a payment
// answers unpaid unless a test's own call sets PayAnswer.
using System;
using UnityEngine;

namespace YiJie
{
    public static class YiJieSdk
    {
        /// <summary>The channel's start-up answer on whether the game's sound is on.</summary>
        public static bool SoundOn = true;

        /// <summary>What the payment answers. Only a test sets it.</summary>
        public static bool PayAnswer;

        /// <summary>The local account's id; the sign-in hands it on as uid and name.</summary>
        public static string Account = Environment.GetEnvironmentVariable("RALTERIX_ACCOUNT") ?? Environment.UserName;

        public static bool IsLogined { get; private set; }

        public static void Init(Action<bool> onInit)
        {
            IsLogined = false;
            onInit(SoundOn);
        }

        /// <summary>Answers success, a fresh session id, the account's uid and name.</summary>
        public static void Login(Action<bool, string, string, string> onLogin)
        {
            IsLogined = !string.IsNullOrEmpty(Account);
            onLogin(IsLogined, Guid.NewGuid().ToString("N"), Account, Account);
        }

        public static void Pay(string orderId, Action<bool> onPay)
        {
            onPay(IsLogined && PayAnswer);
        }

        public static void Exit()
        {
            Application.Quit();
        }
    }
}
