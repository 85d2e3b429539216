/*
 * Declares an empty Responses class with only a default constructor.
 */
namespace ModbusManager
{
    public class Responses
    {
        public Responses()
        {
        }
    }
}
