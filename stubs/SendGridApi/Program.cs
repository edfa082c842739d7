// Stand-in for SendGrid's v3 mail send API, since SendGrid cannot be reached here. It checks the
// bearer key and the addresses, prints each message to the console instead of delivering it, and
// answers 202 Accepted.
using System.Text.Json;
using System.Text.Json.Nodes;

var app = WebApplication.CreateBuilder(args).Build();
var apiKey = app.Configuration["ApiKey"];

app.MapPost("/v3/mail/send", async (HttpRequest request) =>
{
    if (string.IsNullOrEmpty(apiKey) || request.Headers.Authorization.ToString() != $"Bearer {apiKey}")
    {
        return Results.Unauthorized();
    }
    JsonNode? mail;
    try
    {
        mail = await JsonNode.ParseAsync(request.Body);
    }
    catch (JsonException)
    {
        return Results.BadRequest();
    }
    var from = (string?)mail?["from"]?["email"];
    var personalizations = (mail?["personalizations"] as JsonArray ?? []).ToList();
    var to = personalizations.SelectMany(p => p?["to"] as JsonArray ?? []).Select(a => (string?)a?["email"]).ToList();
    if (to.Count == 0 || !new[] { from }.Concat(to).All(address => address?.Count(c => c == '@') == 1))
    {
        return Results.BadRequest();
    }
    var subject = (string?)personalizations[0]?["subject"] ?? (string?)mail?["subject"];
    var body = (string?)mail?["content"]?[0]?["value"];
    Console.WriteLine($"From: {mail?["from"]?["name"]} <{from}>\nTo: {string.Join(", ", to)}\nSubject: {subject}\n\n{body}\n");
    return Results.Accepted();
});

app.Run();
