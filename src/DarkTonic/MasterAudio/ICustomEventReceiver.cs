using DarkTonic.MasterAudio;
using System.Collections.Generic;
using UnityEngine;
// ReSharper disable once CheckNamespace

namespace DarkTonic.MasterAudio {
    /*!
\brief
Implement this interface on a MonoBehaviour to enable the script to receive events from MasterAudio.
*/

    public interface ICustomEventReceiver {
        /// <summary>
        /// This method is only called on custom event receivers that have "Error Checking" turned on to ensure all custom events are legal.
        /// </summary>
        void CheckForIllegalCustomEvents();
        /// <summary>
        /// This method is called when a Custom Event that the script is currently receiving is triggered.
        /// </summary>
        /// <param name="customEventName">Name of the custom event that was triggered.</param>
        /// <param name="originPoint">The world location of where the sound is voices from.</param>
        void ReceiveEvent(string customEventName, Vector3 originPoint);
        /// <summary>
        /// This method is called on the ICustomEventReceiver to ask it if it is receiving a specific Custom Event name.
        /// </summary>
        /// <param name="customEventName">The name of a Custom Event.</param>
        /// <returns>True or false depending on whether it is receiving that Custom Event gets returned.</returns>
        bool SubscribesToEvent(string customEventName);
        /// <summary>
        /// Call this method to register a script that is supposed to respond to Custom Events as a Custom Event receiver.
        /// </summary>
        void RegisterReceiver();
        /// <summary>
        /// call this to de-register a script as a Custom Event receiver.
        /// </summary>
        void UnregisterReceiver();
        /// <summary>
        /// A reference to a Collection of all Sound Groups set up.
        /// </summary>
        /// <returns>List of AudioEventGroup.</returns>
        IList<AudioEventGroup> GetAllEvents();
    }
}
