/*
 * Holds RESET_INDEX, a shared read-only index value of minus one.
 */
using PriveLio;

public class IntegrationDevice
{
    public static readonly int RESET_INDEX = -1;
}
