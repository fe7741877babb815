/*
 * Capacity classes in binary gigabytes; each class has its own write limit for the lifespan figure.
 */
namespace Commons
{
    public enum SSdCapacityType
    {
        C_32,
        C_64,
        C_128,
        C_256,
        C_512,
        C_1024,
        C_2046,
        C_OTHER
    }
}
