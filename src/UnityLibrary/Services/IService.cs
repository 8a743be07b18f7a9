/*
 * Base contract for services, each reporting a Type through ServiceType.
 */
using System;


namespace UnityLibrary.Services
{
    public interface IService
    {
        Type ServiceType { get; }
    }
}
