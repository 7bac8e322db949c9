/*
 * Shared enumerations: rotation fallback sources, file kinds, and the event identifiers that
 * EventManager registers and raises.
 */
using UnityEngine;

public enum RotationFallbackType
{
    RotationQuaternion,
    OrientationAndAcceleration,
    MagneticField
}
public enum FileType
{
    NONE,
    MODEL,
    VIDEO,
    EVENT_COUNT
}
namespace AR
{
    public enum EventTypeEnum
    {
        NONE,
        DOWNLOAD_OVER,
        DOWNLOAD_ERROR,
        CHANGE_LANGUAGE,
        EVENT_COUNT
    }
}
