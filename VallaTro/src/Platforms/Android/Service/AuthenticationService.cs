/*
 * Device authentication through AndroidX BiometricPrompt that accepts either a weak biometric or
 * the screen lock credential. IsAvailable checks that this combination can be used now.
 * IsAuthenticatedAsync shows the prompt over MainActivity.Instance and turns its callbacks into a
 * Task<bool>.
 */
using AndroidX.Biometric;
using VallaTro.Android;
using VallaTro.Service;
using Application = Android.App.Application;

namespace VallaTro.Platforms.Android.Service
{
    /// <summary>
    /// 端末認証（生体認証・画面ロック）
    /// </summary>
    public class AuthenticationService : IAuthenticationService
    {
        private const int Authenticators = BiometricManager.Authenticators.BiometricWeak | BiometricManager.Authenticators.DeviceCredential;

        public bool IsAvailable()
        {
            return BiometricManager.From(Application.Context).CanAuthenticate(Authenticators) == BiometricManager.BiometricSuccess;
        }

        public Task<bool> IsAuthenticatedAsync(string title, string reason)
        {
            // Continuations run asynchronously, so code awaiting the result does not run inside
            // the Android callback.
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            var info = new BiometricPrompt.PromptInfo.Builder()
                .SetTitle(title)
                .SetSubtitle(reason)
                .SetAllowedAuthenticators(Authenticators)
                .Build();
            // MainActivity.Instance must already be set, which happens in MainActivity.OnCreate.
            new BiometricPrompt(MainActivity.Instance, new Callback(tcs)).Authenticate(info);
            return tcs.Task;
        }

        private class Callback : BiometricPrompt.AuthenticationCallback
        {
            private readonly TaskCompletionSource<bool> tcs;

            public Callback(TaskCompletionSource<bool> tcs) { this.tcs = tcs; }

            public override void OnAuthenticationSucceeded(BiometricPrompt.AuthenticationResult result) => tcs.TrySetResult(true);

            /// <summary>
            /// Any error, including the user cancelling, gives false. A single rejected attempt
            /// calls no override here, so the prompt stays open and the task keeps waiting.
            /// </summary>
            public override void OnAuthenticationError(int errorCode, string errString) => tcs.TrySetResult(false);
        }
    }
}
