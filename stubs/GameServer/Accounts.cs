// Plain stand-in for the game's server: accounts, sessions, profiles, pictures and friends.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameServer
{
    readonly List<User> users = new List<User>();
    readonly Dictionary<string, User> tokens = new Dictionary<string, User>();
    readonly Dictionary<string, byte[]> uploads = new Dictionary<string, byte[]>();
    int uploadCount;

    User FindByEmail(string email)
    {
        return users.FirstOrDefault(u => string.Equals(u.Email, email.Trim(), StringComparison.OrdinalIgnoreCase));
    }

    User UserById(int id)
    {
        return users.FirstOrDefault(u => u.Id == id);
    }

    static JsonObject Person(User u)
    {
        return new JsonObject { ["Id"] = u.Id, ["FirstName"] = u.FirstName, ["Avatar"] = u.Avatar };
    }

    static JsonObject PersonWithEmail(User u)
    {
        JsonObject o = Person(u);
        o["Email"] = u.Email;
        return o;
    }

    /// <summary>The user object of LogIn, getprofile and editprofile.</summary>
    JsonObject Profile(User u, string token)
    {
        return new JsonObject
        {
            ["Id"] = u.Id,
            ["LoginToken"] = token,
            ["FirstName"] = u.FirstName,
            ["Email"] = u.Email,
            ["Avatar"] = u.Avatar,
            ["isRandom"] = u.IsRandom,
            ["Theme"] = u.Theme,
            ["isPurchased"] = u.IsPurchased,
            ["GameType"] = GameTypeList(),
        };
    }

    string NewToken(User u)
    {
        string token = Guid.NewGuid().ToString("N");
        tokens[token] = u;
        return token;
    }

    JsonObject LogIn(Form f, User none)
    {
        User u = FindByEmail(f["email"]);
        if (u == null || u.Password != f["password"])
        {
            throw new ApiError("Onjuist e-mailadres of wachtwoord");
        }
        return Ok(Profile(u, NewToken(u)));
    }

    JsonObject SignUp(Form f, User none)
    {
        if (f["Email"].Trim() == "" || f["Password"] == "")
        {
            throw new ApiError("Vul een e-mailadres en een wachtwoord in");
        }
        if (FindByEmail(f["Email"]) != null)
        {
            throw new ApiError("Dit e-mailadres is al geregistreerd");
        }
        User u = new User
        {
            Id = users.Count + 1,
            Email = f["Email"].Trim(),
            Password = f["Password"],
            FirstName = f["FirstName"],
        };
        users.Add(u);
        return Ok(Profile(u, NewToken(u)));
    }

    JsonObject ForgotPassword(Form f, User none)
    {
        User u = FindByEmail(f["email"]);
        if (u == null)
        {
            throw new ApiError("Onbekend e-mailadres");
        }
        return Ok(new JsonObject { ["message"] = "Er is een e-mail gestuurd naar " + u.Email });
    }

    JsonObject GetProfile(Form f, User u)
    {
        return Ok(Profile(u, f["token"]));
    }

    JsonObject EditProfile(Form f, User u)
    {
        if (f.Has("Email") && f["Email"].Trim() != "")
        {
            User other = FindByEmail(f["Email"]);
            if (other != null && other != u)
            {
                throw new ApiError("Dit e-mailadres is al geregistreerd");
            }
            u.Email = f["Email"].Trim();
        }
        if (f.Has("FirstName")) u.FirstName = f["FirstName"];
        if (f.Has("isRandom")) u.IsRandom = f["isRandom"];
        if (f.Has("Theme")) u.Theme = f["Theme"];
        if (f["NewPassword"] != "") u.Password = f["NewPassword"];
        if (f["Image"] != "")
        {
            byte[] picture;
            try
            {
                // A '+' sent unescaped (e.g. by curl -d) arrives as a space.
                picture = Convert.FromBase64String(f["Image"].Replace(' ', '+'));
            }
            catch (FormatException)
            {
                throw new ApiError("Ongeldige afbeelding");
            }
            u.Avatar = "avatar_" + u.Id + "_" + (++uploadCount) + ".jpg";
            uploads[u.Avatar] = picture;
        }
        return Ok(Profile(u, f["token"]));
    }

    JsonObject ChangePassword(Form f, User u)
    {
        if (u.Password != f["oldPassword"])
        {
            throw new ApiError("Het huidige wachtwoord is onjuist");
        }
        if (f["newPassword"] == "")
        {
            throw new ApiError("Vul een nieuw wachtwoord in");
        }
        u.Password = f["newPassword"];
        return Ok(new JsonObject());
    }

    JsonObject SearchFriend(Form f, User u)
    {
        string word = f["searchword"].Trim();
        JsonArray found = new JsonArray();
        foreach (User o in users)
        {
            if (o != u && word != "" && (o.FirstName.Contains(word, StringComparison.OrdinalIgnoreCase)
                || o.Email.Contains(word, StringComparison.OrdinalIgnoreCase)))
            {
                found.Add(Person(o));
            }
        }
        return Ok(found);
    }

    JsonArray Friends(User u)
    {
        JsonArray list = new JsonArray();
        foreach (int id in u.Friends)
        {
            list.Add(PersonWithEmail(UserById(id)));
        }
        return list;
    }

    JsonObject AddFriend(Form f, User u)
    {
        foreach (string part in f["friendid"].Split(',', StringSplitOptions.RemoveEmptyEntries))
        {
            User o = int.TryParse(part.Trim(), out int id) ? UserById(id) : null;
            if (o == null)
            {
                throw new ApiError("Onbekende speler");
            }
            if (o != u && !u.Friends.Contains(o.Id))
            {
                u.Friends.Add(o.Id);
            }
        }
        return Ok(Friends(u));
    }

    JsonObject FriendList(Form f, User u)
    {
        return Ok(Friends(u));
    }

    JsonObject RemoveFriend(Form f, User u)
    {
        u.Friends.Remove(f.Int("FriendId"));
        return Ok(new JsonObject());
    }

    JsonObject GetRandomOpponent(Form f, User u)
    {
        List<User> open = users.Where(o => o != u && o.IsRandom == "1").ToList();
        if (open.Count == 0)
        {
            throw new ApiError("Geen tegenstander gevonden");
        }
        User pick = open[Letters.random.Next(open.Count)];
        return Ok(new JsonArray(PersonWithEmail(pick)));
    }

    JsonObject RemoveAds(Form f, User u)
    {
        u.IsPurchased = 1;
        return Ok(new JsonObject());
    }

    JsonObject LogOut(Form f, User u)
    {
        tokens.Remove(f["token"]);
        return Ok(new JsonObject());
    }
}
