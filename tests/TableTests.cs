using System;
using System.IO;
using CYVATIX.TBL;
using Xunit;

public class TableTests : GameTest
{
    [Fact]
    public void Job19_LoaderWritesAndReadsBackItsRows()
    {
        string folder = Path.Combine(Path.GetTempPath(), "tables-" + Guid.NewGuid());
        Directory.CreateDirectory(folder);
        table_body.Data.Clear();
        table_body.Data.Add(new table_body.Data.Values { _key = 7, _prefab = "p", _type = "W2", _price = 5, _hp = 9 });
        table_body.Loader.WriteTbl(folder);
        table_body.Data.Clear();

        table_body.Loader.ReadTbl(folder);

        Assert.Equal(9, table_body.Data.GetItem(7)._hp);
        Assert.Null(table_body.Data.GetItem(8));
    }
}
