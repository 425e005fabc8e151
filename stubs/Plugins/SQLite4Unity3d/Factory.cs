// Plug-in stand-in: the names of the SQLite4Unity3d wrapper that the game's DBService uses (ISQLiteConnection,
// Factory). The work is handed on to the sqlite-net-pcl package's SQLiteConnection.
using System;
using System.Linq.Expressions;
using SQLite;

namespace SQLite4Unity3d
{
    public interface ISQLiteConnection : IDisposable
    {
        T Find<T>(object pk) where T : new();
        object Find(object pk, TableMapping map);
        TableMapping GetMapping(Type type, CreateFlags createFlags = CreateFlags.None);
        TableQuery<T> Table<T>() where T : new();
        int Insert(object obj);
        int Update(object obj);
        int Delete(object objectToDelete);
        CreateTableResult CreateTable<T>(CreateFlags createFlags = CreateFlags.None);
        int DropTable<T>();
    }

    public class Connection : SQLiteConnection, ISQLiteConnection
    {
        public Connection(string databasePath) : base(databasePath)
        {
        }
    }

    public class Factory
    {
        public ISQLiteConnection Create(string address)
        {
            return new Connection(address);
        }
    }
}
