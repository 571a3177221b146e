// Stand-in for the cloud REST API's account, sign-in, terms, content and support routes, as the app's
// ObroriaApiClient calls them. Every answer is computed from what the app sent before.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Obroria.Stubs.Cloud
{
    public static class CloudRoutes
    {
        static string TermsId(string country) => "terms-" + (country ?? "").ToLowerInvariant();

        static string CareLine(string country)
        {
            var util = PhoneNumbers.PhoneNumberUtil.GetInstance();
            // libphonenumber's example number for the region is a sample taken from the library's
            // metadata, not a line any service runs: the toll-free example when the region has
            // one, else its general example, and null for an unknown region.
            var number = util.GetExampleNumberForType(country.ToUpperInvariant(), PhoneNumbers.PhoneNumberType.TOLL_FREE) ?? util.GetExampleNumber(country.ToUpperInvariant());
            return number == null ? null : util.Format(number, PhoneNumbers.PhoneNumberFormat.INTERNATIONAL);
        }

        static IEnumerable<RegionInfo> Regions() => CultureInfo.GetCultures(CultureTypes.SpecificCultures)
            .Select(c => { try { return new RegionInfo(c.Name); } catch (ArgumentException) { return null; } })
            .Where(r => r != null && r.TwoLetterISORegionName.Length == 2)
            .GroupBy(r => r.TwoLetterISORegionName).Select(g => g.First()).OrderBy(r => r.EnglishName);

        public static void Map(WebApplication app, Store store)
        {
            // Sign in (username/password) and refresh (refresh token) share POST /tokens.
            app.On(store, "POST", "/tokens", r =>
            {
                var refresh = Json.Str(r.Body, "refresh_token", "refreshToken");
                if (refresh != null)
                {
                    var old = store.Sessions.Values.FirstOrDefault(s => s.RefreshToken == refresh);
                    if (old == null || !store.Users.TryGetValue(old.UserId, out var owner)) return Json.Error(400, "Invalid refresh token");
                    store.Sessions.Remove(old.AccessToken);
                    return Json.Ok(store.TokenAnswer(store.NewSession(owner)));
                }
                var user = store.UserByEmail(Json.Str(r.Body, "username", "email"));
                if (user == null || user.Password != Json.Str(r.Body, "password")) return Json.Error(401, "Incorrect username or password.");
                return Json.Ok(store.TokenAnswer(store.NewSession(user)));
            }, anonymous: true);
            app.On(store, "GET", "/tokens", r => Json.Ok(new JsonObject { ["userId"] = r.User.Id }));
            app.On(store, "POST", "/tokens/revoke", r =>
            {
                var access = Json.Str(r.Body, "access_token", "accessToken");
                var refresh = Json.Str(r.Body, "refresh_token", "refreshToken");
                foreach (var s in store.Sessions.Values.Where(s => s.AccessToken == access || s.RefreshToken == refresh).ToList())
                    store.Sessions.Remove(s.AccessToken);
                return Json.Ok(new JsonObject());
            }, anonymous: true);

            app.On(store, "POST", "/users", r =>
            {
                var email = Json.Str(r.Body, "username", "email");
                var password = Json.Str(r.Body, "password");
                if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password)) return Json.Error(400, "username and password are required");
                if (store.UserByEmail(email) != null) return Json.Error(409, "An account with the given email already exists.", "10-01007");
                var first = Json.Str(r.Body, "firstname");
                var last = Json.Str(r.Body, "lastname");
                var user = new User { Id = Guid.NewGuid().ToString(), Email = email, Password = password };
                if (Json.Bool(r.Body, "userAgreesToTerms") == true) user.AcceptedTermsId = Json.Str(r.Body, "acceptedTermsId");
                user.Data = new JsonObject
                {
                    ["firstname"] = first,
                    ["lastname"] = last,
                    ["fullname"] = $"{first} {last}".Trim(),
                    ["email"] = email,
                    ["country"] = Json.Str(r.Body, "country"),
                    ["language"] = null,
                    ["newsLetterOptIn"] = Json.Bool(r.Body, "newsletterOptIn") ?? false,
                    ["landingPagePreferences"] = new JsonObject(),
                    ["obroriaAutoReplenishmentEnrolled"] = false
                };
                store.Users[user.Id] = user;
                return Json.Ok(store.TokenAnswer(store.NewSession(user)));
            }, anonymous: true);
            app.On(store, "GET", "/users/self", r => Json.Ok(r.User.Data));
            app.On(store, "DELETE", "/users/self", r => { store.RemoveUser(r.User); return Results.Ok(); });
            app.On(store, "GET", "/users/self/contact-profile", r => Json.Ok(r.User.ContactProfile ?? new JsonObject()));
            app.On(store, "PUT", "/users/self/contact-profile", r => { r.User.ContactProfile = r.Body as JsonObject; return Results.Ok(); });
            app.On(store, "PUT", "/users/self/language", r =>
            {
                r.User.Data["language"] = Json.Str(r.Body, "language", "languageName", "name")
                    ?? (r.Body as JsonObject)?.Select(p => p.Value?.ToString()).FirstOrDefault();
                return Results.Ok();
            });
            app.On(store, "PUT", "/users/self/landing-page-preferences", r => { r.User.Data["landingPagePreferences"] = r.Body.DeepClone(); return Results.Ok(); });
            app.On(store, "PUT", "/users/self/notifcation-preferences", r => { r.User.NotificationPreferences = r.Body as JsonObject; return Results.Ok(); });
            // Notifications: the ones not deleted; an update stamps "read" or "deleted" with the time (microseconds).
            app.On(store, "GET", "/users/self/notifications", r => Json.Ok(new JsonObject
            {
                ["status"] = "ok",
                ["item"] = new JsonObject { ["Items"] = Json.Array(r.User.Notifications.Where(n => Json.Str(n, "deleted") is null or "0"), n => n.DeepClone()) }
            }));
            app.On(store, "PUT", "/users/self/notifications", r =>
            {
                if (r.User.Notifications.FirstOrDefault(n => Json.Str(n, "id") == Json.Str(r.Body, "notificationId")) is not JsonObject notification)
                    return Json.Error(404, "Unknown notification");
                var now = (DateTime.UtcNow - DateTime.UnixEpoch).Ticks / 10;
                if (Json.Bool(r.Body, "markAsRead") == true) notification["read"] = now.ToString();
                if (Json.Bool(r.Body, "markAsDeleted") == true) notification["deleted"] = now.ToString();
                return Results.Ok();
            });
            app.On(store, "POST", "/users/self/send-feedback", r => { r.User.Feedback.Add(r.Body.DeepClone()); return Json.Ok(JsonValue.Create(true)); });
            app.On(store, "POST", "/users/self/send-incident", r => { r.User.Incidents.Add(r.Body.DeepClone()); return Json.Ok(new JsonObject()); });
            app.On(store, "POST", "/users/passwordReset", r =>
                store.UserByEmail(Json.Str(r.Body, "email")) == null ? Json.Error(404, "User not found") : Json.Ok(JsonValue.Create("sent")), anonymous: true);
            app.On(store, "POST", "/users/{id}/password", r =>
            {
                if (r.Route("id") != r.User.Id) return Json.Error(403, "Forbidden");
                if (Json.Str(r.Body, "password") != r.User.Password) return Json.Error(400, "Incorrect password.");
                var next = Json.Str(r.Body, "newPassword");
                if (string.IsNullOrEmpty(next)) return Json.Error(400, "newPassword is required");
                r.User.Password = next;
                return Json.Ok(JsonValue.Create("changed"));
            });

            // Terms: one current record per country; a user is up to date once they accepted that record.
            app.On(store, "GET", "/terms", r => Json.Ok(new JsonObject
            {
                ["status"] = "Success",
                ["record"] = new JsonObject { ["tandcId"] = TermsId(r.Query("country")), ["version"] = "1", ["country"] = r.Query("country"),
                    ["content"] = $"<p>Terms and conditions, version 1, {r.Query("country")}, {r.Query("language")}</p>" }
            }), anonymous: true);
            app.On(store, "GET", "/users/self/terms", r => Json.Ok(new JsonObject
            {
                ["status"] = r.User.AcceptedTermsId != null && r.User.AcceptedTermsId == TermsId(Json.Str(r.User.Data, "country")) ? "Success" : "Pending"
            }));
            app.On(store, "POST", "/users/self/terms", r =>
            {
                if (Json.Bool(r.Body, "accepted") != true) return Json.Error(400, "Terms not accepted");
                r.User.AcceptedTermsId = Json.Str(r.Body, "tandcId");
                return Json.Ok(new JsonObject { ["status"] = "Success" });
            });
            app.On(store, "GET", "/countries", r =>
            {
                var items = Json.Array(Regions(), c => new JsonObject { ["name"] = c.EnglishName, ["code"] = c.TwoLetterISORegionName });
                return Json.Ok(new JsonObject
                {
                    ["status"] = "Success",
                    ["item"] = new JsonObject { ["Items"] = items, ["Count"] = items.Count, ["ScannedCount"] = items.Count }
                });
            }, anonymous: true);

            // Start-up: the latest app version, the feature flags and the newer strings are what operators published.
            // The app sends its version as "version (build)"; the version part is compared.
            app.On(store, "POST", "/check-version", r =>
            {
                var version = Json.Str(r.Body, "version");
                var latest = store.LatestAppVersions.GetValueOrDefault(Json.Str(r.Body, "platform") ?? "") ?? version;
                return Json.Ok(new JsonObject
                {
                    ["forceUpdate"] = false,
                    ["isLatestVersion"] = !Version.TryParse(version?.Split(' ')[0], out var running) || !Version.TryParse(latest, out var released) || running >= released,
                    ["latestVersion"] = latest,
                    ["platform"] = Json.Str(r.Body, "platform")
                });
            }, anonymous: true);
            app.On(store, "GET", "/mobile-features", r => Json.Ok(new JsonObject { ["items"] = new JsonObject
            {
                ["Items"] = Json.Array(store.Features, f => { var flag = f.DeepClone(); flag["appSpec"] = r.Query("appSpec"); return flag; })
            } }), anonymous: true);
            app.On(store, "GET", "/languages/{code}/versions/latest", r =>
                store.Strings.TryGetValue(r.Route("code"), out var strings) && int.TryParse(Json.Str(strings, "version"), out var latest)
                    && (!int.TryParse(r.Query("current"), out var current) || current < latest)
                    ? Json.Ok(new JsonObject { ["language"] = r.Route("code"), ["version"] = latest.ToString(), ["strings"] = strings["strings"]?.DeepClone() })
                    : Json.Error(404, "No newer strings"));
            // Product content for the SKUs this user's products carry.
            app.On(store, "GET", "/content/product", r => Json.Ok(Json.Array(store.ThingsOf(r.User).Select(t => t.Sku).Where(s => s != null).Distinct(),
                sku => new JsonObject { ["sku"] = sku, ["productContent"] = store.Content.TryGetValue(sku, out var content) ? content.DeepClone() : null,
                    ["obroriaAutoReplenishment"] = store.Replenishment.TryGetValue(sku, out var offer) ? offer.DeepClone() : null })));

            // Support: a country's stores are what operators set; its support languages come from .NET's region and culture data.
            app.On(store, "GET", "/international-countries/stores", r =>
                Json.Ok(new JsonObject { ["stores"] = store.RetailStores.TryGetValue(r.Query("countryCode") ?? "", out var stores) ? stores.DeepClone() : new JsonArray() }));
            app.On(store, "GET", "/international-countries/languages", r =>
            {
                var country = r.Query("countryCode") ?? "";
                var region = Regions().FirstOrDefault(c => c.TwoLetterISORegionName.Equals(country, StringComparison.OrdinalIgnoreCase));
                var languages = CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                    .Where(c => c.Name.EndsWith("-" + country, StringComparison.OrdinalIgnoreCase))
                    .Where(c => r.Query("languageCode") == null || c.TwoLetterISOLanguageName == r.Query("languageCode"));
                return Json.Ok(new JsonObject
                {
                    ["countryIso"] = country,
                    ["country"] = region?.EnglishName,
                    // Keyed by language; the care line is the country's toll-free number as libphonenumber's metadata gives it.
                    ["support"] = new JsonObject(languages.GroupBy(c => c.TwoLetterISOLanguageName).Select(g => KeyValuePair.Create(g.Key, (JsonNode)new JsonObject
                    {
                        ["languageIso"] = g.Key,
                        ["language"] = g.Key,
                        ["phone"] = CareLine(country),
                        ["email"] = $"care-{g.Key}-{country.ToLowerInvariant()}@{r.Context.Request.Host.Host}"
                    })))
                });
            });

            app.On(store, "POST", "/product-registrations", r =>
            {
                // A product is registered once: another registration of its serial number is refused.
                if (store.Users.Values.SelectMany(u => u.Registrations).Any(x => Json.Str(x, "SerialNumber") == Json.Str(r.Body, "serialNumber")))
                    return Json.Error(422, "Product already registered");
                r.User.Registrations.Add(new JsonObject
                {
                    ["Sku"] = Json.Str(r.Body, "modelNumber", "sku"),
                    ["SerialNumber"] = Json.Str(r.Body, "serialNumber"),
                    ["DatePurchased"] = Json.Str(r.Body, "datePurchased"),
                    ["PurchaseLocation"] = Json.Str(r.Body, "purchaseLocation"),
                    ["ProductDesc"] = Json.Str(r.Body, "thingName"),
                    ["AssetId"] = Guid.NewGuid().ToString()
                });
                return Json.Ok(JsonValue.Create(true));
            });
            app.On(store, "GET", "/product-registrations", r => Json.Ok(new JsonObject { ["registeredProducts"] = r.User.Registrations.DeepClone() }));

            // Alexa: there is no Alexa app here to finish the linking, so the skill counts as enrolled once the app asked for the link.
            app.On(store, "GET", "/alexa", r => Json.Ok(new JsonObject { ["enrolled"] = Json.Find(r.User.Data, "alexaLinked") != null }));
            app.On(store, "GET", "/alexa/link", r =>
            {
                r.User.Data["alexaLinked"] = true;
                var url = $"{r.BaseUrl}/alexa/link?user={r.User.Id}";
                return Json.Ok(new JsonObject { ["skillId"] = "skill-" + r.User.Id, ["alexaAppUrl"] = url, ["lwaFallbackUrl"] = url });
            });

            // Dash Replenishment: one registration per thing.
            app.On(store, "POST", "/drs/replenishment", r =>
            {
                r.User.Drs ??= new JsonObject();
                var id = Json.Str(r.Body, "thingId") ?? r.User.Drs.FirstOrDefault(p => Json.Str(p.Value, "replenishmentId") == Json.Str(r.Body, "replenishmentId")).Key;
                if (id == null) return Json.Error(404, "Unknown replenishment");
                var entry = r.User.Drs[id] as JsonObject ?? new JsonObject { ["thingId"] = id, ["replenishmentId"] = Guid.NewGuid().ToString() };
                Json.Merge(entry, (JsonObject)r.Body);
                r.User.Drs[id] = entry.DeepClone();
                r.User.Data["obroriaAutoReplenishmentEnrolled"] = true;
                return Json.Ok(entry);
            });
            app.On(store, "GET", "/drs/replenishment/user", r => Json.Ok(new JsonObject
            {
                ["things"] = Json.Array((r.User.Drs ?? new JsonObject()).Select(p => p.Value), v => v.DeepClone())
            }));
            app.On(store, "DELETE", "/drs/replenishment", r =>
            {
                r.User.Drs?.Remove(Json.Str(r.Body, "thingId") ?? "");
                r.User.Data["obroriaAutoReplenishmentEnrolled"] = r.User.Drs?.Count > 0;
                return Results.Ok();
            });

            // Diagnostic logs: each upload is kept and gets its own link.
            foreach (var kind in new[] { "/mobile", "/robot" })
                app.On(store, "POST", "/log-batches" + kind, r =>
                {
                    r.User.LogBatches.Add(new JsonObject { ["kind"] = kind.TrimStart('/'), ["bytes"] = r.Raw.Length });
                    return Json.Ok(new JsonObject { ["s3Link"] = $"{r.BaseUrl}/log-batches/{r.User.Id}/{r.User.LogBatches.Count}" });
                });
        }
    }
}
