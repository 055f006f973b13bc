using System;
using System.IO;
using DomainLayer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Every test starts on a fresh database made from schema.sql.
    public abstract class DatabaseTest
    {
        protected DatabaseTest()
        {
            // File.Delete does not throw when tests.db is absent, so the first test starts the
            // same way.
            File.Delete("tests.db");
            Base.CreateNewDX().ExecuteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")));
        }
    }
}
