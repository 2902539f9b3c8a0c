/*
 * Serializable enum with three choices: None, disable the component, or disable the GameObject.
 */
using System;

#region _Uninitialized

[Serializable]
public enum UninitializedBehaviour { None, DisableComponent, DisableGameObject }

#endregion _Uninitialized
