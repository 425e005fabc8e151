/*
 * Wraps a single SQLite connection to a database file in Unity's persistent data path, which is
 * copied from the application path on first run. Inserts and updates are batched. save and update
 * put objects in lists under a shared lock. A background thread wakes every second, inserts every
 * queued save, and flushes queued updates only after the write flag has been set, then clears the
 * flag. get, find, getAll, delete and the table methods use the connection directly on the
 * caller's thread without the lock. get, find and getAll call afterLoad on each loaded object
 * before returning it.
 */
using SQLite4Unity3d;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using UnityEngine;

namespace FrameWork
{
    public class DBService
    {
        private ISQLiteConnection _conn;
        private static DBService _instance;
        /// <summary>
        /// Guards both queues and the write flag, and also serialises the connection calls made by
        /// saveOrUpdate, saveNow, updateNow and the worker loop.
        /// </summary>
        private object _lock;
        private List<BasePO> _updatePOs;
        private List<BasePO> _savePOs;
        private Thread _thread;
        private ManualResetEvent _waitData;
        /// <summary>
        /// connectDB builds the file path from this field, so a new value must be set before the
        /// first access to Instance.
        /// </summary>
        public static string LOCAL_DB_NAME = "game_db.sqlite";


        /// <summary>
        /// When true, the worker flushes the queued updates on its next pass and resets it; queued
        /// saves are inserted whether or not it is set.
        /// </summary>
        private bool _writeFlag;


        private DBService(string dbName)
        {
            // The connection is opened before the worker thread starts, so dealingDB never runs
            // without a connection.
            connectDB();

            _lock = new object();
            _updatePOs = new List<BasePO>();
            _savePOs = new List<BasePO>();
            _writeFlag = false;
            _thread = new Thread(dealingDB);
            // A background thread does not keep the process alive, so anything still queued when
            // the application exits is not written by it.
            _thread.IsBackground = true;
            _thread.Start();
        }

        public static DBService Instance
        {
            get
            {
                // The first access builds the service, which opens the database and starts the
                // worker thread.
                if (_instance == null)
                {
                    _instance = new DBService(LOCAL_DB_NAME);
                }
                return _instance;
            }
        }

        public bool existTable<T>() where T : BasePO
        {
            return false;
        }

        public void dropTable<T>() where T : BasePO
        {
            _conn.DropTable<T>();
        }

        /// <summary>
        /// The rows come from getAll, so afterLoad runs on each one before it is deleted one at a
        /// time.
        /// </summary>
        public void clearTable<T>() where T : BasePO, new()
        {
            List<T> rows=getAll<T>();
            if (rows != null && rows.Count > 0)
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    _conn.Delete(rows[i]);
                }
            }
        }
        public void createTable<T>() where T : BasePO
        {
            _conn.CreateTable<T>();
        }

        /// <summary>
        /// 获取filed的所有数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public IEnumerable<T> getAllField<T>() where T : BasePO, new()
        {
            // Returns the connection's lazy table query; rows are read only when enumerated, and
            // afterLoad is not called here.
            return _conn.Table<T>();
        }

        /// <summary>
        /// Never returns null: a missing key yields a new object with init applied and Id still 0,
        /// and a found row gets afterLoad.
        /// </summary>
        public T get<T>(int pk) where T : BasePO, new()
        {
            T t = _conn.Find<T>(pk);
            if (t == null)
            {
                t = new T();
                t.init();
            }
            else
            {
                t.afterLoad();
            }
            return t;
        }

        /// <summary>
        /// Unlike get, this returns null when no row matches the expression.
        /// </summary>
        public T find<T>(Expression<Func<T, bool>> exp) where T : BasePO, new()
        {
            T t= _conn.Table<T>().Where(exp).FirstOrDefault();
            if (t != null)
            {
                t.afterLoad();
            }
            return t;
        }

        public List<T> getAll<T>() where T : BasePO, new()
        {
            List<T> result = new List<T>();
            IEnumerable<T> datas = getAllField<T>();
            foreach (T t in datas)
            {
                result.Add(t);
                t.afterLoad();
            }
            return result;
        }

        public void setWriteFlag(bool canWrite)
        {
            // dealingDB calls this while it already holds _lock; Monitor locks are reentrant, so
            // that nested lock does not deadlock.
            if (canWrite != _writeFlag)
            {
                lock (_lock)
                {
                    _writeFlag = canWrite;
                }

            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        public void save<T>(T t) where T : BasePO
        {
            lock (_lock)
            {
                // BasePO does not override Equals, so unless a subclass does, queuing the same
                // object twice leaves one entry.
                if (!_savePOs.Contains(t))
                {
                    _savePOs.Add(t);
                }
            }


        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        public void update<T>(T t) where T : BasePO
        {
            lock (_lock)
            {
                if (!_updatePOs.Contains(t))
                {
                    _updatePOs.Add(t);
                }
            }


        }

        public void removeUpdate<T>(T t) where T : BasePO
        {
            lock (_lock)
            {
                if (_updatePOs.Contains(t))
                {
                    _updatePOs.Remove(t);
                }
            }

        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        public void  delete<T>(T t) where T : BasePO
        {
            // Deletes immediately, without the lock, and leaves the object in the save and update
            // queues if it is queued there.
            _conn.Delete(t);
        }

        public void saveOrUpdate<T>(T t) where T : BasePO, new()
        {
            lock (_lock)
            {
                // The mapping comes from the runtime type, because BasePO.saveOrUpdate calls this
                // with T as BasePO; for example, a new object with Id 0 finds no row and is queued
                // for insert.
                object row = _conn.Find(t.Id, _conn.GetMapping(t.GetType()));
                if (row == null)
                {
                    // save and update take _lock again inside this lock, which reentrancy allows;
                    // both only queue the object.
                    t.save();
                }
                else
                {
                    t.update();
                }
            }

        }
        /// <summary>
        /// 立刻更新
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        public void updateNow<T>(T t) where T : BasePO, new()
        {
            lock (_lock)
            {
                // Removing the queued entry first stops the worker from writing the same object
                // again on a later pass.
                if (_updatePOs.Contains(t))
                {
                    _updatePOs.Remove(t);
                }
                _conn.Update(t);
            }
        }
        /// <summary>
        /// 立刻保存
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        public void saveNow<T>(T t) where T : BasePO, new()
        {
            lock (_lock)
            {
                if (_savePOs.Contains(t))
                {
                    _savePOs.Remove(t);
                }
                _conn.Insert(t);
            }
        }

        private void connectDB()
        {
            Factory factory = new Factory();
            var dbPath = string.Format(@"{0}/{1}", Application.persistentDataPath, LOCAL_DB_NAME);
            // On first launch, a database shipped at Utils.getAppPath is copied here; later
            // launches reuse the copy, so saved data persists.
            if (!System.IO.File.Exists(dbPath))
            {
                Debug.Log("Database not in Persistent path");
                string filepath = Utils.getAppPath(LOCAL_DB_NAME);
                System.IO.File.Copy(filepath, dbPath);
                Debug.Log("Database written");
            }
            var dbUri = string.Concat(@"", dbPath);
            _conn = factory.Create(dbUri);
        }

        /// <summary>
        /// Runs for the life of the process. For example, update() at 0 s and setWriteFlag(true) at
        /// 5 s write the row on the next pass within about a second, and later updates then wait
        /// for another setWriteFlag(true).
        /// </summary>
        private void dealingDB()
        {
            while (true)
            {
                lock (_lock)
                {
                    if (_savePOs.Count > 0)
                    {
                        for (int i = 0; i < _savePOs.Count; i++)
                        {
                            BasePO t = _savePOs[i];
                            _conn.Insert(t);
                        }
                        _savePOs.Clear();
                    }

                    if (_writeFlag)
                    {
                        if (_updatePOs.Count > 0)
                        {
                            for (int i = 0; i < _updatePOs.Count; i++)
                            {
                                BasePO t = _updatePOs[i];
                                _conn.Update(t);
                            }
                            _updatePOs.Clear();
                        }
                        // The flag is cleared even when no updates were queued, so each
                        // setWriteFlag(true) allows exactly one flush.
                        setWriteFlag(false);
                    }
                }

                Thread.Sleep(1000);
            }
        }

    }
}
