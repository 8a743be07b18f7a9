/*
 * Pairs a target object with the Type it is viewed as.
 */
using System;


namespace UnityLibrary.View
{
    public interface IViewerTarget
	{
		Type TargetType { get; }

		object Target { get; }
	}
}
