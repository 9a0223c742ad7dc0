// Stand-in for the host's user token provider: holds the scope's token and encrypts it with the
// library's SecurityUtils and the passphrase from settings, which the stand-in server shares.
using Calrara.Fx.Models.Security;
using Calrara.Fx.Users;
using Calrara.Fx.Utilities;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;

namespace CalraraStubs.Host;

public class StandInUserTokenProvider : ICalraraUserTokenProvider
{
    private readonly string passphrase;
    private CalraraToken token;

    public StandInUserTokenProvider(IOptions<StandInSettings> settings)
    {
        passphrase = settings.Value.TokenPassphrase;
    }

    public CalraraToken Token
    {
        get => token;
        set
        {
            OriginalToken ??= value;
            token = value;
        }
    }

    /// <summary>The first token set in this scope.</summary>
    public CalraraToken OriginalToken { get; private set; }

    /// <summary>A token without a key carries no user.</summary>
    public bool IsAppOnlyToken(CalraraToken token) => string.IsNullOrEmpty(token?.TokenKey);

    public string GetEncryptedToken() => Token == null ? null : SecurityUtils.Encrypt(JsonConvert.SerializeObject(Token), passphrase);

    public CalraraToken GetDecryptedToken(string encryptedToken) => JsonConvert.DeserializeObject<CalraraToken>(SecurityUtils.Decrypt(encryptedToken, passphrase));
}
