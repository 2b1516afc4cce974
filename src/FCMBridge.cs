/*
 * Connects Firebase Cloud Messaging events to the game. Awake attaches static handlers to the
 * token and message events, stores this object as the static instance and loads a Java class used
 * for native notifications. When a token arrives, the token, bundle id and device id go to a
 * server in a coroutine run on the instance, and every topic in TOPICS is subscribed. When a
 * message arrives, a titled notification is passed to Java and a flag is raised that
 * CheckNotificationReceivedFlag reports once and then clears.
 */
using System;
using UnityEngine;
using System.Collections;
using Firebase.Messaging;

public class FCMBridge : MonoBehaviour {
    
    /// <summary>
    /// Topics subscribed again after every token received, so a name added here is picked up on the
    /// next token.
    /// </summary>
    private static string[] TOPICS = {"global"};

    private static FCMBridge instance;
    private AndroidJavaClass javaClass;
    /// <summary>
    /// Static and shared by all handlers; it is set by any non-null message and cleared only by
    /// CheckNotificationReceivedFlag.
    /// </summary>
    private static bool isNotificationReceived = false;

    private void Awake() {
        Debug.Log ("FCMBridge: Awaken");
        Register ();
        instance = this;
        javaClass = new AndroidJavaClass ("com.dalderio.fcmclient.FCMManager");
        // Keeps the object across scene loads, because the static handlers use it to host
        // coroutines and to reach javaClass.
        DontDestroyOnLoad (this);
    }

    IEnumerator RegisterOnServer(String registrationId) {
        Debug.Log ("FCMBridge: Register On Server");
        WWW www = new WWW (vg_interstitial.houseadslink + "/androidpush.php?savedevicecode=" + registrationId + "&bid=" + vg_interstitial.GBundleId + "&deviceid="+SystemInfo.deviceUniqueIdentifier);
        // Waits for the request to finish; the response is never read.
        yield return www;
    }

    private void Register() {
        Debug.Log ("FCMBridge: Registering Firebase callbacks !!!");
        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.MessageReceived += OnMessageReceived;
    }

    /// <summary>
    /// Detaches from the static Firebase events so they stop calling handlers that use this
    /// destroyed instance.
    /// </summary>
    private void OnDestroy() {
        FirebaseMessaging.MessageReceived -= OnMessageReceived;
        FirebaseMessaging.TokenReceived -= OnTokenReceived;
    }

    /// <summary>
    /// Reports a message arrival once and resets it; two messages followed by two calls give true,
    /// then false.
    /// </summary>
    public static bool CheckNotificationReceivedFlag() {
        bool retVal = isNotificationReceived;
        if (isNotificationReceived) {
            isNotificationReceived = false;
        }
        return retVal;
    }

    /// <summary>
    /// Runs for each token Firebase delivers and repeats the server registration and topic
    /// subscription each time.
    /// </summary>
    private static void OnTokenReceived(object sender, TokenReceivedEventArgs token) {
        Debug.Log("Received FCM Token");
        // Register with the server
        instance.StartCoroutine (instance.RegisterOnServer (token.Token));
        // Subscribe to topics
        foreach (String topic in TOPICS) {
            FirebaseMessaging.Subscribe (topic);
        }
    }

    private static void OnMessageReceived(object sender, MessageReceivedEventArgs messageReceivedEvent) {
        Debug.Log ("FCMBridge: Message callback received !!");
        var message = messageReceivedEvent.Message;
        if (message != null) {
            var notification = messageReceivedEvent.Message.Notification;
            if (notification != null) {
                var title = notification.Title;
                var body = notification.Body;
                // A native notification is posted only when both title and body are non-empty.
                if (!string.IsNullOrEmpty (title) && !string.IsNullOrEmpty (body)) {
                    instance.javaClass.CallStatic("sendNotification", title, body);            
                }
            }
            // Set for every non-null message, including ones without a notification or with an
            // empty title or body.
            isNotificationReceived = true;
        }
    }
}
