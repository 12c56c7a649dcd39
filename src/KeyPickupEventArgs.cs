/*
 * Event arguments for a key pickup; they carry no data of their own.
 */
using UnityEngine;

public class KeyPickupEventArgs : System.EventArgs
{
}
