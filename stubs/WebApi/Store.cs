// Stand-in for the campus Web API: the in-memory store, seeded from seed.json at each start.
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace SysaDex.WebApi
{
    /// <summary>
    /// Tables of JObjects read from seed.json. Dates in the seed are written relative to the start:
    /// "@d+3" is today plus 3 days at 00:00, "@d-1T10:30" yesterday at 10:30, "@h+2" now plus 2 hours.
    /// </summary>
    public sealed class Store
    {
        public const string DocsFolder = @"d:\WebSites\elearning.example\Home\public_html";
        static readonly Regex RelativeDate = new Regex(@"^@([dh])([+-]?\d+)(?:T(\d\d):(\d\d))?$");

        public JObject Data { get; }
        /// <summary>Files served under /CV/..., keyed by lower-case URL path.</summary>
        public Dictionary<string, (byte[] Content, string ContentType)> Files { get; } = new Dictionary<string, (byte[], string)>();
        public object Lock { get; } = new object();

        public Store(string seedPath)
        {
            Data = JObject.Parse(File.ReadAllText(seedPath));
            var now = DateTime.Now;
            foreach (var v in Data.Descendants().OfType<JValue>().Where(v => v.Type == JTokenType.String).ToList())
            {
                var m = RelativeDate.Match((string)v.Value);
                if (!m.Success)
                {
                    continue;
                }
                var n = int.Parse(m.Groups[2].Value);
                var date = m.Groups[1].Value == "h" ? new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0).AddHours(n) : now.Date.AddDays(n);
                if (m.Groups[3].Success)
                {
                    date = date.AddHours(int.Parse(m.Groups[3].Value)).AddMinutes(int.Parse(m.Groups[4].Value));
                }
                v.Value = date;
            }
            foreach (var path in Data.Descendants().OfType<JProperty>().Where(p => p.Name == "Path" && p.Value.Type == JTokenType.String).Select(p => (string)p.Value))
            {
                if (path.StartsWith(DocsFolder, StringComparison.OrdinalIgnoreCase))
                {
                    var url = path.Substring(DocsFolder.Length).Replace('\\', '/');
                    AddFile(url, GeneratedContent(url), ContentType(url));
                }
            }
        }

        /// <summary>The rows of a table.</summary>
        public IEnumerable<JObject> Rows(string table)
        {
            return Table(table).Cast<JObject>();
        }

        public JArray Table(string table)
        {
            if (Data[table] is not JArray rows)
            {
                Data[table] = rows = new JArray();
            }
            return rows;
        }

        public JObject Find(string table, string idField, int id)
        {
            return Rows(table).FirstOrDefault(r => (int?)r[idField] == id);
        }

        /// <summary>Adds a row, giving it the next id.</summary>
        public JObject Insert(string table, string idField, JObject row)
        {
            row[idField] = Rows(table).Select(r => (int?)r[idField] ?? 0).DefaultIfEmpty(0).Max() + 1;
            Table(table).Add(row);
            return row;
        }

        public void AddFile(string urlPath, byte[] content, string contentType)
        {
            Files[urlPath.ToLowerInvariant()] = (content, contentType);
        }

        public static string ContentType(string name)
        {
            switch (Path.GetExtension(name).ToLowerInvariant())
            {
                case ".pdf": return "application/pdf";
                case ".jpg":
                case ".jpeg": return "image/jpeg";
                case ".png": return "image/png";
                case ".txt": return "text/plain; charset=utf-8";
                case ".htm":
                case ".html": return "text/html; charset=utf-8";
                default: return "application/octet-stream";
            }
        }

        /// <summary>Small content for a seeded file: a one-page PDF for .pdf, else a line of text.</summary>
        static byte[] GeneratedContent(string url)
        {
            var name = Path.GetFileName(url);
            if (!name.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
            {
                return Encoding.UTF8.GetBytes("Archivo " + name + "\n");
            }
            var text = "BT /F1 18 Tf 72 720 Td (" + name + ") Tj ET";
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                "<< /Length " + text.Length + " >>\nstream\n" + text + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            var xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (var o in offsets)
            {
                pdf.Append(o.ToString("D10")).Append(" 00000 n \n");
            }
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }
    }
}
