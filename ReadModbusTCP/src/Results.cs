/*
 * Holds one address's latest value and status; a new entry starts at 32767 with NORMAL status.
 */
namespace ReadModbusTCP
{
    public class Results
    {
        public Results()
        {
            reg_adr = 0;
            reg_val = 32767;
            reg_stat = REG_ERROR.NORMAL;
        }

        public ushort reg_adr { get; set; }
        public ushort reg_val { get; set; }
        public REG_ERROR reg_stat;
    }
}
