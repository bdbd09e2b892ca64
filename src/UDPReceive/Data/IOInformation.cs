/*
 * Three I/O block types that read nothing from the data. Each one only sets a fixed amount, 21 for
 * IOInfo1 and 20 for the other two, and returns placeholder text.
 */
namespace Mivatix.Slingshot.UDPReceive.Data
{
    class IOInfo1 : dataobject
    {
        public int amount;

        public IOInfo1(byte[] data, int pointer)
        {
            amount = 20;

            // IOInfo1 reports 21 bytes while the other two report 20.
            amount++;
        }

        public string toString()
        {
            return "\nI/O Information:\nGotta make";
        }
        public string getName()
        {
            return this.GetType().Name;
        }
    }
    class IOInfo2 : dataobject
    {
        public int amount;

        public IOInfo2(byte[] data, int pointer)
        {
            amount = 20;
        }

        public string toString()
        {
            return "\nI/O Information:\nnotimplemented";
        }
        public string getName()
        {
            return this.GetType().Name;
        }
    }

    class IOInfo3 : dataobject
    {
        public int amount;

        public IOInfo3(byte[] data, int pointer)
        {
            amount = 20;
        }

        public string toString()
        {
            return "\nI/O Information:\nnotimplemented";
        }

        public string getName()
        {
            return this.GetType().Name;
        }
    }
}
