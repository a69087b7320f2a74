/*
 * Signs the player in to Facebook through the sign-in service and logs its answer.
 */
using Services;
using UnityEngine;

public class CFacebook
{
    public static readonly CFacebook Instance = new CFacebook();

    public void Init()
    {
        SignInService.Initialize();
    }

    public void FacebookLogIn()
    {
        SignInService.LogIn(signedIn => Debug.Log("Facebook sign-in: " + (signedIn ? "signed in" : "not signed in")));
    }
}
