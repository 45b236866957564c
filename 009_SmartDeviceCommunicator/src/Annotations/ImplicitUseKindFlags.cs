/*
 * Flags for kinds of implicit use; Default combines Access, Assign and
 * InstantiatedWithFixedConstructorSignature into 7, leaving out value 8.
 */
using System;

namespace SmartDeviceCommunicator.Annotations
{
    [Flags]
    public enum ImplicitUseKindFlags
    {
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8,
    }
}
