/*
 * Wraps one shared SQLite connection in a generic repository. The connection opens lazily at a
 * per-app path. Each method first makes sure the table for its entity type exists and records that
 * in a static map, so the check runs once per type per process. Save chooses update or insert from
 * the entity's Id.
 */
using SelraRa.Infrastructure.ConstantsBuilder;
using SelraRa.Models.Database;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SelraRa.Infrastructure.Database
{
    public class AppDatabase
    {
        /// <summary>
        /// Lazy yields one connection for the whole process, shared by every AppDatabase instance;
        /// the true argument stores DateTime values as ticks.
        /// </summary>
        static readonly Lazy<SQLiteAsyncConnection> lazyInitializer = new Lazy<SQLiteAsyncConnection>(() =>
        {
            return new SQLiteAsyncConnection(AppDatabaseConstants.DatabasePath, AppDatabaseConstants.Flags, true);
        });

        static SQLiteAsyncConnection Database
        {
            get
            {
                return lazyInitializer.Value;
            }
        }

        static readonly System.Collections.Concurrent.ConcurrentDictionary<Type, bool> initialized = new System.Collections.Concurrent.ConcurrentDictionary<Type, bool>();
        /// <summary>
        /// Runs at the start of every public method; after the first call for a type, the
        /// dictionary entry skips the mapping lookup.
        /// </summary>
        async Task initializeAsync(Type tableType)
        {
            if (!initialized.ContainsKey(tableType))
            {
                // Mappings are matched by the type's simple Name, not the full Type, and a match
                // means no create call is made.
                if (!Database.TableMappings.Any(m => m.MappedType.Name == tableType.Name))
                {
                    await Database.CreateTablesAsync(CreateFlags.None, tableType).ConfigureAwait(false);
                }
                initialized.TryAdd(tableType, true);
            }
        }

        /// <summary>
        /// Returns the query without running it, so callers add Where or OrderBy and execute it
        /// themselves.
        /// </summary>
        public async Task<AsyncTableQuery<T>> Collection<T>() where T : new()
        {
            await initializeAsync(typeof(T));

            return Database.Table<T>();
        }

        public async Task<int> SaveEntityAsync<T>(T entity) where T : BaseDatabaseModel
        {
            await initializeAsync(typeof(T));
            // An Id of 0 marks an entity not yet stored; any other value is treated as an existing
            // row and updated.
            if (entity.Id != 0)
            {
                await Database.UpdateAsync(entity);
            }
            else
            {
                await Database.InsertAsync(entity);
            }

            // Id is read after the write, so the caller gets whatever Id the entity holds once the
            // insert or update finishes.
            return entity.Id;
        }

        public async Task DeleteEntityAsync<T>(T entity) where T : BaseDatabaseModel
        {
            await initializeAsync(typeof(T));
            await Database.DeleteAsync(entity);
        }

        public async Task DeleteAllEntitiesAsync<T>() where T : BaseDatabaseModel
        {
            await initializeAsync(typeof(T));
            await Database.DeleteAllAsync<T>();
        }
    }

    public static class AppDatabaseConstants
    {
        public const SQLiteOpenFlags Flags =
            // open the database in read/write mode
            SQLiteOpenFlags.ReadWrite |
            // create the database if it doesn't exist
            SQLiteOpenFlags.Create |
            // enable multi-threaded database access
            SQLiteOpenFlags.SharedCache;

        public static string DatabasePath
        {
            get
            {
                return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Infrastructure.Constants.DatabaseFilename);
            }
        }
    }
}
