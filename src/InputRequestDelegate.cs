/*
 * Callback receiving a list of int targets and returning nothing.
 */
using System.Collections.Generic;

public delegate void InputRequestDelegate(List<int> targets);
