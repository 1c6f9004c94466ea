/*
 * Bridges Unity to Android Java code: each method either fetches UnityPlayer's currentActivity and
 * invokes a Java method on it by name, or builds a FileUtil Java object to call a static method.
 * Native wrappers sit in using blocks so their JNI references are released after each call. Only
 * the FileUtil helpers and EndGame catch exceptions; the others pass them to the caller.
 */
using System;
using UnityEngine;

public class AndroidUtil
{
    public AndroidUtil()
    {
    }

    public static void Login()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            // The class wrapper and the activity reference are separate handles, so each needs its
            // own using.
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
              
                    // The activity passes itself as the only argument of its login method.
                    jo.Call("login", jo);
               
               
            }
        }
    }
    public static void logout()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {

                jo.Call("logout", jo);


            }
        }
    }
    //gif转png
    public static void GifConvertPng(string filePath)
    {
        try
        {
            using (AndroidJavaObject fileUtilObj = new AndroidJavaObject("com.lanvevan.zuma.FileUtil"))
            {
                // The instance exists only to reach the static Java method; failures are caught
                // below and only their stack trace is logged.
                fileUtilObj.CallStatic("gifConvertPng", filePath);
            }

        }
        catch (System.Exception e)
        {

            Debug.Log("gifConvertPng has exception: " + e.StackTrace);
        }
    }

    public static void shareToWXFriendCircle(byte[] image, byte[] thumbImage)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {

                // The leading integer selects the target: 1 here, 0 in shareToWXFriend; the image
                // and thumbnail bytes go through unchanged.
                jo.Call("wxShare", 1, image, thumbImage);
                
            }
        }
    }

    public static void shareToWXFriend(byte[] image, byte[] thumbImage)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {

                jo.Call("wxShare", 0, image, thumbImage);
            }

        }
    
    }
    
    public static void compressPng(string filePath,int width,int height)
    {
        try
        {
	 using (AndroidJavaObject fileUtilObj = new AndroidJavaObject("com.lanvevan.zuma.FileUtil"))
            {
                fileUtilObj.CallStatic("compressPng", filePath, width, height);
            }

        }
        catch (System.Exception e)
        {

            Debug.Log("gifConvertPng has exception: " + e.StackTrace);
        }
    }
    public static void Quit()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            { 
                jo.Call("quit");
                 
            }
        }
    }


    public static void EndGame(int level)
    {
        try
        {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {

                // The level is sent as a Java int; exceptions are logged by message only and not
                // rethrown.
                jo.Call("endGame", level);
                
            }
        }
    }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }
}
