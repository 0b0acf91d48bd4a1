// Stand-in for Swashbuckle.Core 5.x's swagger-ui, which is not served here: one plain HTML page, with no
// outside assets, that loads the Swagger document, lists the operations with their parameters, and sends
// a request for one, with the API key in its header or query parameter when EnableApiKeySupport was called.
using Newtonsoft.Json;

namespace Swashbuckle.Application
{
    internal static class SwaggerUiPage
    {
        public static string Html(string docsUrl, string basePath, string apiKeyName, string apiKeyIn) =>
            Template.Replace("{{settings}}", JsonConvert.SerializeObject(new { docsUrl, basePath, apiKeyName, apiKeyIn },
                new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeHtml }));

        /// <summary>
        /// In send, the request carries only path, query and body parameters: header and formData
        /// parameters get an input box, but their values are never sent, unlike swagger-ui, which
        /// sends both kinds. A body is always labelled application/json.
        /// </summary>
        private const string Template = @"<!DOCTYPE html>
<html>
<head>
<meta charset=""utf-8"">
<title>API operations</title>
<style>
body { font-family: sans-serif; margin: 2em; }
.op { border: 1px solid #ccc; margin: .5em 0; padding: .5em; }
.method { font-weight: bold; text-transform: uppercase; display: inline-block; width: 5em; }
pre { background: #f4f4f4; padding: .5em; white-space: pre-wrap; }
pre:empty { display: none; }
label { display: block; margin: .2em 0; }
</style>
</head>
<body>
<h1 id=""title"">API</h1>
<p>Document: <a id=""docs""></a></p>
<p id=""key"" hidden><label>API key (<span id=""keyname""></span>): <input id=""keyvalue"" size=""60""></label></p>
<div id=""ops"">Loading...</div>
<script id=""settings"" type=""application/json"">{{settings}}</script>
<script>
var settings = JSON.parse(document.getElementById('settings').textContent);
var docs = document.getElementById('docs');
docs.href = docs.textContent = settings.docsUrl;
if (settings.apiKeyName) {
  document.getElementById('key').hidden = false;
  document.getElementById('keyname').textContent = settings.apiKeyName + ' in ' + settings.apiKeyIn;
}
function el(tag, text) { var e = document.createElement(tag); if (text !== undefined) e.textContent = text; return e; }
function send(method, path, op, inputs, out) {
  var url = settings.basePath.replace(/\/$/, '') + path, query = [], headers = {}, body;
  (op.parameters || []).forEach(function (p) {
    var v = inputs[p.name].value;
    if (p.in === 'path') url = url.replace('{' + p.name + '}', encodeURIComponent(v));
    else if (p.in === 'query' && v !== '') query.push(encodeURIComponent(p.name) + '=' + encodeURIComponent(v));
    else if (p.in === 'body') { body = v; headers['Content-Type'] = 'application/json'; }
  });
  var key = document.getElementById('keyvalue').value;
  if (settings.apiKeyName && key) {
    if (settings.apiKeyIn === 'query') query.push(encodeURIComponent(settings.apiKeyName) + '=' + encodeURIComponent(key));
    else headers[settings.apiKeyName] = key;
  }
  if (query.length) url += '?' + query.join('&');
  out.textContent = method.toUpperCase() + ' ' + url + ' ...';
  fetch(url, { method: method.toUpperCase(), headers: headers, body: body }).then(function (r) {
    return r.text().then(function (t) { out.textContent = r.status + ' ' + r.statusText + '\n' + t; });
  }, function (e) { out.textContent = String(e); });
}
fetch(settings.docsUrl).then(function (r) { return r.json(); }).then(function (doc) {
  document.getElementById('title').textContent = doc.info.title + ' ' + doc.info.version;
  var ops = document.getElementById('ops');
  ops.textContent = '';
  Object.keys(doc.paths).forEach(function (path) {
    Object.keys(doc.paths[path]).forEach(function (method) {
      var op = doc.paths[path][method], div = el('div'), form = el('form'), out = el('pre'), inputs = {};
      div.className = 'op';
      var head = el('div'), m = el('span', method);
      m.className = 'method';
      head.appendChild(m);
      head.appendChild(el('code', path));
      if (op.summary) head.appendChild(el('span', ' ' + op.summary));
      div.appendChild(head);
      (op.parameters || []).forEach(function (p) {
        var label = el('label', p.name + ' (' + p.in + (p.required ? ', required' : '') + ', '
          + (p.type || (p.schema && (p.schema.$ref || p.schema.type)) || '') + '): ');
        var input = el(p.in === 'body' ? 'textarea' : 'input');
        inputs[p.name] = input;
        label.appendChild(input);
        form.appendChild(label);
      });
      var button = el('button', 'Send');
      button.type = 'submit';
      form.appendChild(button);
      form.onsubmit = function (e) { e.preventDefault(); send(method, path, op, inputs, out); };
      div.appendChild(form);
      div.appendChild(out);
      ops.appendChild(div);
    });
  });
  if (!ops.firstChild) ops.textContent = 'No operations.';
}, function (e) { document.getElementById('ops').textContent = 'Could not load the document: ' + e; });
</script>
</body>
</html>
";
    }
}
