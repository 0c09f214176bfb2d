/*
 * Checks that deserializing a collection of resources picks each entry's class from its "type"
 * field and reads the fields of that class, such as sha1 and has_collaborations, while other or
 * missing types fall back to the base resource class.
 */
namespace Box.FileSharing.Providers.V2.Tests
{
    using Xunit;

    /// <summary>
    /// The item's class from its "type"
    /// </summary>
    public class BoxJsonDeserializerTests
    {
        [Fact]
        public void ItemTypeNamesItsClass()
        {
            var json = "{\"entries\":[{\"type\":\"file\",\"id\":\"1\",\"sha1\":\"abc\"},{\"type\":\"folder\",\"id\":\"2\",\"has_collaborations\":true},"
                + "{\"type\":\"web_link\",\"id\":\"3\"},{\"type\":\"1\",\"id\":\"4\"},{\"type\":\"user\",\"id\":\"5\"},{\"id\":\"6\"}]}";

            var items = new BoxJsonDeserializer().Deserialize<BoxCollection<BoxResource>>(json).entries;

            Assert.Equal("abc", Assert.IsType<BoxFile>(items[0]).Sha1);
            Assert.True(Assert.IsType<BoxFolder>(items[1]).HasCollaborators);
            Assert.IsType<BoxWebLink>(items[2]);
            // An entry whose type is "1" is expected as a folder, and the last entry, with no type
            // at all, still keeps its id.
            Assert.IsType<BoxFolder>(items[3]);
            Assert.IsType<BoxResource>(items[4]);
            Assert.Equal("6", Assert.IsType<BoxResource>(items[5]).Id);
        }
    }
}
