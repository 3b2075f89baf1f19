// Stand-in for the budget server, which can't be reached from here. It answers the app's one
// endpoint from data.json (invented sample data, read anew on each request) and serves the
// documents and images under docs/. Start: dotnet run --project stubs/BudgetApi -- --urls http://127.0.0.1:5080
// Options: --data PATH (another data file; feedback is kept in feedback.txt beside it).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Logging;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.ClearProviders();
var app = builder.Build();
var dataFile = Path.GetFullPath(app.Configuration["data"] ?? Path.Combine(app.Environment.ContentRootPath, "data.json"));
var otps = new ConcurrentDictionary<string, string>();

app.UseStaticFiles(new StaticFileOptions
{
    RequestPath = "/delhistatebudgetapiDycm",
    FileProvider = new PhysicalFileProvider(Path.Combine(app.Environment.ContentRootPath, "docs")),
    ServeUnknownFileTypes = true
});

app.MapGet("/delhistatebudgetapi/apicontroller.php", (HttpRequest request) =>
{
    string Query(string name) => request.Query[name].ToString();
    var data = JsonNode.Parse(File.ReadAllText(dataFile));
    JsonArray Where(string list, Func<JsonNode, bool> keep) => new JsonArray(data[list].AsArray().Where(keep).Select(n => n.DeepClone()).ToArray());
    bool Is(JsonNode node, string key, string value) => node[key]?.ToString() == value;
    bool InYearAndLanguage(JsonNode node) => Is(node, "FinYear_ID", Query("FinYear_ID")) && Is(node, "language", Query("Language"));

    switch (Query("view"))
    {
        case "IsAppLaunch":
            var launch = data["launch"].DeepClone();
            var link = launch["vide_link"]?.ToString();
            if (!string.IsNullOrEmpty(link) && !Uri.IsWellFormedUriString(link, UriKind.Absolute))
                launch["vide_link"] = $"{request.Scheme}://{request.Host}/delhistatebudgetapiDycm/{link}";
            return Results.Json(new JsonObject { ["Data"] = new JsonArray(launch) });
        case "FinancialYear":
            return Results.Json(new JsonObject { ["finYear"] = new JsonArray(data["years"].AsArray().OrderByDescending(y => y["FinancialYear"].ToString()).Select(y => y.DeepClone()).ToArray()) });
        case "AppBanner":
            return Results.Json(new JsonObject { ["banner"] = data["banners"].DeepClone() });
        case "AllData":
            var documents = Where("documents", d => Is(d, "FinYear_ID", Query("FinYear_ID")));
            var documentIds = documents.Select(d => d["Document_ID"].ToString()).ToHashSet();
            var headers = Where("headers", h => documentIds.Contains(h["Document_ID"].ToString()));
            var headerIds = headers.Select(h => h["SubHeader_ID"].ToString()).ToHashSet();
            var subdocuments = Where("subdocuments", s => headerIds.Contains(s["SubHeader_ID"].ToString()));
            return Results.Json(new JsonObject { ["Data"] = new JsonObject { ["documents"] = documents, ["headers"] = headers, ["subdocuments"] = subdocuments } });
        case "EcoSector":
            return Results.Json(new JsonObject { ["EcoSector"] = Where("sectors", InYearAndLanguage) });
        case "EcoChapter":
            return Results.Json(new JsonObject { ["EcoChapter"] = Where("chapters", c => InYearAndLanguage(c) && Is(c, "sector_id", Query("ecosec"))) });
        case "EcoChapterHead":
            return Results.Json(new JsonObject { ["EcoChapter"] = Where("chapters", c => InYearAndLanguage(c) && Is(c, "SubHeader_ID", Query("ecohead"))) });
        case "GetOTP":
            var otp = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
            otps[Query("email")] = otp;
            Console.WriteLine($"OTP for {Query("email")}: {otp}");
            return Results.Json(new JsonObject { ["response"] = "success" });
        case "EmailValidate":
            var valid = otps.TryGetValue(Query("email"), out var sent) && sent == Query("otp");
            return Results.Json(new JsonObject { ["response"] = valid ? "success" : "Invalid OTP" });
        case "Feedback":
            var feedback = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss}\t{Query("email")}\t{Query("Document_ID")}\t{Query("feed").ReplaceLineEndings(" ")}";
            File.AppendAllText(Path.Combine(Path.GetDirectoryName(dataFile), "feedback.txt"), feedback + Environment.NewLine);
            Console.WriteLine($"Feedback: {feedback}");
            return Results.Json(new JsonObject { ["response"] = "Your feedback has been submitted successfully" });
        default:
            return Results.BadRequest($"Unknown view '{Query("view")}'");
    }
});

app.Lifetime.ApplicationStarted.Register(() => Console.WriteLine($"Budget server stand-in, serving {dataFile}"));
app.Run();
