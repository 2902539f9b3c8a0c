/*
 * Declares a callback that takes an account name and a switch code string.
 */
using UnityEngine;

public delegate void LoginWithCode(string accountName, string switchCode);
