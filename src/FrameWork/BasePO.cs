/*
 * Defines the base record type that SQLite4Unity3d maps to a table, with an auto-increment Id. Its
 * save, update, saveOrUpdate and removeUpdate methods forward to the DBService singleton. There,
 * saves and updates are queued for a background thread, while updateNow and delete write at once.
 * Subclasses fill in the init, afterLoad, read, write, isEqual and reset hooks. The base versions
 * do nothing, apart from init, which clears SendServer, and isEqual, which returns false.
 */
using System.Collections.Generic;
using SQLite4Unity3d;

namespace FrameWork
{
    public class BasePO
    {
        /// <summary>
        /// SQLite assigns this value on insert, and DBService.saveOrUpdate looks the row up by it
        /// to choose between insert and update.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public bool SendServer { get; set; }
        /// <summary>
        /// DBService.get calls this only when no row has the requested key, so a fresh object
        /// starts with SendServer false.
        /// </summary>
        public virtual void init()
        {
            SendServer = false;
        }

        /// <summary>
        /// 读取数据后，处理字段
        /// </summary>
        public virtual void afterLoad()
        {

        }
        /// <summary>
        /// 保存数据
        /// </summary>
        public virtual void save()
        {
            // This only queues the object; the worker thread inserts it on its next pass, within
            // about a second.
            DBService.Instance.save<BasePO>(this);
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        public virtual void delete()
        {
            DBService.Instance.delete<BasePO>(this);
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        public virtual void update(bool updateNow=false)
        {
            // With updateNow the row is written immediately and any queued entry is dropped;
            // otherwise the object waits in the update queue until DBService.setWriteFlag(true)
            // lets the worker flush it.
            if (updateNow)
            {
                DBService.Instance.updateNow<BasePO>(this);
            }
            else
            {
                DBService.Instance.update<BasePO>(this);
            }
 
        }
        public virtual void removeUpdate()
        {
            DBService.Instance.removeUpdate<BasePO>(this);
        }
        /// <summary>
        /// 保存或更新数据
        /// </summary>
        public virtual void saveOrUpdate()
        {
            DBService.Instance.saveOrUpdate<BasePO>(this);

        }

        public virtual void read(ByteBuffer buffer)
        {
        }

        public virtual void write(ByteBuffer buffer)
        {

        }

        public virtual bool isEqual(List<object> infos)
        {
            return false;
        }

        public virtual void reset(List<object> infos)
        {
        }
    }

}
