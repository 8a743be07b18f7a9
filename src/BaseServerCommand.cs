/*
 * Base for commands run in sequence: execute starts the work and onComplete reports whether it
 * succeeded.
 */
using System;
using UnityEngine;

public abstract class BaseServerCommand : MonoBehaviour {
    public Action<bool> onComplete;
    public abstract void execute();
}
