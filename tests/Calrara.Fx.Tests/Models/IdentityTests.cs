/*
 * Tests Identity's uid string form "Type:Guid". The tests cover which subclass a cast from a
 * string produces, the canonical form cast back, that equality depends on the type, and that
 * malformed input raises FormatException. They also check that Newtonsoft round-trips identities
 * both as values and as dictionary keys.
 */
using Calrara.Fx.Models.Identities;
using Newtonsoft.Json;
using Xunit;

namespace Calrara.Fx.Tests.Models
{
    public class IdentityTests
    {
        [Theory]
        [InlineData("User", typeof(UserIdentity))]
        [InlineData("group", typeof(GroupIdentity))]
        [InlineData("Anonymous", typeof(AnonymousIdentity))]
        [InlineData("DynamicGroup", typeof(DynamicGroupIdentity))]
        public void UidParsesIntoTheSubclassOfItsType(string type, Type expected)
        {
            var id = Guid.NewGuid();

            // The type name is matched regardless of case ("group"), and the cast back gives the
            // canonical name taken from identity.Type.
            var identity = (Identity)$"{type}:{id}";

            Assert.IsType(expected, identity);
            Assert.Equal($"{identity.Type}:{id}", (string)identity);
            Assert.Equal(identity.ToString(), (string)identity);
            // Create with the same id and type must compare equal with ==.
            Assert.True(Identity.Create(id, identity.Type) == identity);
        }

        [Theory]
        [InlineData("bob")]
        [InlineData("Robot:11111111-1111-1111-1111-111111111111")]
        [InlineData("User:1")]
        [InlineData("9:11111111-1111-1111-1111-111111111111")]
        [InlineData("User, Group:11111111-1111-1111-1111-111111111111")]
        [InlineData("{\"type\":9,\"id\":\"11111111-1111-1111-1111-111111111111\"}")]
        public void ParseRejectsWhatIsNotAUid(string uid)
        {
            // Inputs that look like JSON go through the Newtonsoft converter, and a bad type there
            // must also surface as FormatException.
            Assert.Throws<FormatException>(() => uid.StartsWith('{') ? JsonConvert.DeserializeObject<Identity>(uid) : Identity.Parse(uid));
        }

        [Fact]
        public void SameIdOfAnotherTypeIsAnotherIdentity()
        {
            var id = Guid.NewGuid();

            // The same Guid under another type is a different identity.
            Assert.NotEqual<Identity>(new UserIdentity(id), new GroupIdentity(id));
            Assert.True(new UserIdentity(id) != new AnonymousIdentity(id));
        }

        [Fact]
        public void RoundTripsThroughNewtonsoftAsValueAndAsKey()
        {
            var user = new UserIdentity(Guid.NewGuid());
            var group = new GroupIdentity(Guid.NewGuid());
            var map = new Dictionary<Identity, List<Identity>> { [user] = new() { group }, [group] = new() { user } };

            var json = JsonConvert.SerializeObject(map);
            var back = JsonConvert.DeserializeObject<Dictionary<Identity, List<Identity>>>(json);
            var groups = JsonConvert.DeserializeObject<Dictionary<GroupIdentity, string>>(JsonConvert.SerializeObject(new Dictionary<GroupIdentity, string> { [group] = "x" }));

            // Identity keys and values are both written as their uid strings, so the map
            // serializes as "User:…":["Group:…"].
            Assert.Contains($"\"{user}\":[\"{group}\"]", json);
            // Reading back through the base type still yields the right subclass.
            Assert.IsType<GroupIdentity>(Assert.Single(back[user]));
            Assert.Equal(user, Assert.Single(back[group]));
            Assert.True(groups.ContainsKey(group));
            // The JSON object form with a type name and an id is also accepted.
            Assert.IsType<AnonymousIdentity>(JsonConvert.DeserializeObject<Identity>($"{{\"type\":\"Anonymous\",\"id\":\"{user.Id}\"}}"));
        }
    }
}
