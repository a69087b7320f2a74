// Stand-in for the social sign-in service (Facebook) behind CFacebook: no account can sign in
// here, so every sign-in is answered not signed in.
using System;

namespace Services
{
    public static class SignInService
    {
        public static bool IsInitialized { get; private set; }

        public static void Initialize()
        {
            IsInitialized = true;
        }

        public static void LogIn(Action<bool> onResult)
        {
            onResult(false);
        }
    }
}
