/*
 * Model contract: init, exchange ByteBuffers with the server, read or write the database, send
 * commands.
 */
namespace FrameWork
{
    public interface IModel
    {
        void init();

        void send2Server(ByteBuffer buffer);

        void readFromServer(ByteBuffer buffer);

        void readFromDB();

        void write2DB(bool onlyInMem);

        void sendCommand(ICommand cmd);
    }
}
