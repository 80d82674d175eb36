/*
 * Declares a contract that returns a list of reference values for a named property.
 */
using System.Collections.Generic;

namespace IxbeRio
{
    public interface IReferenceValueSupplier
    {
        List<object> GetReferenceList(string propertyName);
    }
}
