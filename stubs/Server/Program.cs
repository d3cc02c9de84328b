// Stand-in for the outside servers AWCS talks to over HTTP, all on one address:
//   dotnet run --project stubs/Server -- --url http://127.0.0.1:18080/ --files <storage folder> --db "<MySqlConnector connection string>"
// - POST /upload: the picture upload (Mod_etc.HttpUploadFile, multipart/form-data with the file and groupCd).
//   The file is stored as <files>/IMAGE/<groupCd>/<file name>; the answer is its path relative to IMAGE/.
// - GET /<path>: any file under <files>: pictures (/IMAGE/...), the Excel upload template (/FORM/...), STT recordings.
// - POST /tts: text to speech (windowMent; form body ...&text=<text>). No speech engine: the answer is a quiet
//   tone WAV whose length follows the text.
// - POST /piTH_ReportCitizenSttsCalc: the report procedure (Mod_Prodc.ExecuteHttpClient, JSON {"AccYear":yyyy}).
//   It answers a JSON array of MOD_Define.arrCalcMonthGroupInsert rows computed from TB_CITIZEN_INFO: the reports
//   of each month of AccYear (by 정비일자 CITIZEN_DATE), per 지역구/소속 (TB_CITIZEN_GROUP), registering user and
//   banner kind (DEPT_GID 1001 가로형, 1002 족자형). The program holds no settlement rate, so each ...Calc column
//   repeats its count.
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.FileProviders;
using MySqlConnector;

var builder = WebApplication.CreateBuilder(args);
string url = builder.Configuration["url"] ?? "http://127.0.0.1:18080/";
string files = Path.GetFullPath(builder.Configuration["files"] ?? "files");
string db = builder.Configuration["db"];
var app = builder.Build();

Directory.CreateDirectory(files);
app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(files), ServeUnknownFileTypes = true });

app.MapGet("/", () => "AWCS stand-in server");

app.MapPost("/upload", async (HttpRequest req) =>
{
    var form = await req.ReadFormAsync();
    IFormFile file = form.Files[0];
    string group = Path.GetFileName(form["groupCd"].ToString());
    string rel = (group == "" ? "" : group + "/") + Path.GetFileName(file.FileName);
    string full = Path.Combine(files, "IMAGE", rel);
    Directory.CreateDirectory(Path.GetDirectoryName(full));
    using (var fs = File.Create(full)) await file.CopyToAsync(fs);
    return Results.Text(rel);
});

app.MapPost("/tts", async (HttpRequest req) =>
{
    string body = await new StreamReader(req.Body, Encoding.UTF8).ReadToEndAsync();
    int at = body.IndexOf("text=");
    string text = at < 0 ? "" : body.Substring(at + 5);
    return Results.Bytes(ToneWav(0.5 + 0.15 * text.Length), "audio/wav");
});

app.MapPost("/piTH_ReportCitizenSttsCalc", async (HttpRequest req) =>
{
    using var args = await JsonDocument.ParseAsync(req.Body);
    string year = args.RootElement.GetProperty("AccYear").ToString();

    var rows = new Dictionary<string, Dictionary<string, string>>();
    using var conn = new MySqlConnection(db);
    await conn.OpenAsync();
    using var cmd = new MySqlCommand(
        "SELECT IFNULL(E.CITIZEN_NAME, '') AS group1, IFNULL(D.CITIZEN_NAME, '') AS group2, IFNULL(A.INSERTNAME, '') AS insertName, " +
        " CASE A.DEPT_GID WHEN '1001' THEN '가로형' WHEN '1002' THEN '족자형' ELSE IFNULL(A.DEPT_GID, '') END AS deptName, " +
        " CAST(SUBSTRING(A.CITIZEN_DATE, 5, 2) AS UNSIGNED) AS MM, COUNT(*) AS CNT " +
        " FROM TB_CITIZEN_INFO A LEFT JOIN TB_CITIZEN_GROUP D ON (A.SECOND_GID = D.CITIZEN_GID) " +
        " LEFT JOIN TB_CITIZEN_GROUP E ON (D.PARENT_GID = E.CITIZEN_GID) " +
        " WHERE SUBSTRING(A.CITIZEN_DATE, 1, 4) = @year " +
        " GROUP BY E.CITIZEN_GID, E.CITIZEN_NAME, D.CITIZEN_GID, D.CITIZEN_NAME, A.INSERTNAME, A.DEPT_GID, MM " +
        " ORDER BY E.CITIZEN_GID, D.CITIZEN_GID, A.INSERTNAME, A.DEPT_GID, MM", conn);
    cmd.Parameters.AddWithValue("@year", year);
    using var rs = await cmd.ExecuteReaderAsync();
    while (await rs.ReadAsync())
    {
        string key = rs.GetString(0) + "\t" + rs.GetString(1) + "\t" + rs.GetString(2) + "\t" + rs.GetString(3);
        if (!rows.TryGetValue(key, out var row))
        {
            row = new Dictionary<string, string> { ["group1"] = rs.GetString(0), ["group2"] = rs.GetString(1), ["insertName"] = rs.GetString(2), ["deptName"] = rs.GetString(3), ["all"] = "0", ["allCalc"] = "0" };
            for (int m = 1; m <= 12; m++) { row["month" + m] = "0"; row["month" + m + "Calc"] = "0"; }
            rows.Add(key, row);
        }
        int month = Convert.ToInt32(rs.GetValue(4));
        long count = rs.GetInt64(5);
        if (month < 1 || month > 12) continue;
        row["month" + month] = row["month" + month + "Calc"] = count.ToString();
        row["all"] = row["allCalc"] = (long.Parse(row["all"]) + count).ToString();
    }
    return Results.Json(rows.Values);
});

app.Run(url);

// 8 kHz 16-bit mono WAV of a quiet 440 Hz tone.
static byte[] ToneWav(double seconds)
{
    int samples = (int)(8000 * seconds);
    using var ms = new MemoryStream();
    using var w = new BinaryWriter(ms);
    w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + samples * 2); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
    w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
    w.Write(Encoding.ASCII.GetBytes("data")); w.Write(samples * 2);
    for (int i = 0; i < samples; i++) w.Write((short)(2000 * Math.Sin(2 * Math.PI * 440 * i / 8000)));
    w.Flush();
    return ms.ToArray();
}
