/*
 * Base IModel with a settable CurrentPO and empty virtual hooks. The hooks cover init, ByteBuffer
 * server reads and writes, database reads and writes, and commands, and subclasses override only
 * what they need.
 */
using UnityEngine;

namespace FrameWork
{
    public class BaseModel : IModel
    {
        /// <summary>
        /// Null until assigned; the property adds no checks.
        /// </summary>
        BasePO _currentPO;

        public BasePO CurrentPO
        {
            get
            {
                return _currentPO;
            }
            set
            {
                _currentPO = value;
            }
        }

        #region Imp IModel

        public virtual void init()
        {
            // do nothing
        }

        public virtual void send2Server(ByteBuffer buffer)
        {
            // do nothing
        } 

        public virtual void readFromServer(ByteBuffer buffer)
        {
            // do nothing
        }

        public virtual void readFromDB()
        {
            // do nothing
        }

        public virtual void write2DB(bool onlyInMem)
        {
            // do nothing
        }

        public virtual void sendCommand(ICommand cmd)
        {
            // do nothing
        }

        #endregion
    }
}
