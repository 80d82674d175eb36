/*
 * Declares a bool-returning callback type that receives one BaseElement.
 */
namespace Delta.UserInterface.Base
{
    public delegate bool ElementDelegate(BaseElement element);
}
