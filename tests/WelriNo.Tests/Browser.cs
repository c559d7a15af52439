using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

// Requests against one portal share the server's static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WelriNo.Tests
{
	/// <summary>
	/// Base of the tests: this application domain reads the web application's web.config as Mono's
	/// System.Web reads a hosted application's, so the providers and a request's context work here.
	/// </summary>
	public abstract class PortalTest
	{
		static PortalTest()
		{
			AppDomain.CurrentDomain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
			AppDomain.CurrentDomain.SetData(".appVPath", "/");
			AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
		}
	}

	/// <summary>
	/// A browser's side of the conversation with the portal that the README's start command serves:
	/// cookies, and the last page's hidden fields posted back to the page's own address.
	/// </summary>
	public class Browser
	{
		public static readonly string Root = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("PORT") ?? "8080");

		readonly CookieContainer _cookies = new CookieContainer();
		public string Url { get; private set; }
		public string Html { get; private set; }
		public byte[] Bytes { get; private set; }
		public string ContentType { get; private set; }
		public HttpStatusCode Status { get; private set; }

		public string Get(string path)
		{
			return Send(Root + path, null);
		}

		public string Post(params string[] namesAndValues)
		{
			Dictionary<string, string> fields = new Dictionary<string, string>();
			foreach (Match m in Regex.Matches(Html, "<input type=\"hidden\" name=\"([^\"]+)\"[^>]*? value=\"([^\"]*)\""))
				fields[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value);
			for (int i = 0; i < namesAndValues.Length; i += 2)
				fields[namesAndValues[i]] = namesAndValues[i + 1];
			StringBuilder body = new StringBuilder();
			foreach (KeyValuePair<string, string> field in fields)
				body.Append(HttpUtility.UrlEncode(field.Key)).Append('=').Append(HttpUtility.UrlEncode(field.Value)).Append('&');
			return Send(Url, body.ToString());
		}

		/// <summary>What __doPostBack(target, argument) sends.</summary>
		public string PostBack(string target, string argument)
		{
			return Post("__EVENTTARGET", target, "__EVENTARGUMENT", argument);
		}

		/// <summary>What WebForm_DoCallback sends and gets: the page stays, with the event validation the answer brings.</summary>
		public string Callback(string target, string argument)
		{
			string page = Html, url = Url, answer = Post("__CALLBACKID", target, "__CALLBACKPARAM", argument);
			Match validation = Regex.Match(answer, "^(\\d+)\\|");
			int length = validation.Success ? int.Parse(validation.Groups[1].Value) : 0;
			if (length > 0)
				page = Regex.Replace(page, "(name=\"__EVENTVALIDATION\"[^>]*? value=\")[^\"]*", "${1}" + answer.Substring(validation.Length, length));
			Html = page;
			Url = url;
			return answer.Substring(validation.Length + length);
		}

		/// <summary>Finds the postback a link or button of the page makes, by the text it shows.</summary>
		public string PostBackOf(string text)
		{
			Match m = Regex.Match(Html, "__doPostBack\\(&#39;([^&]+)&#39;,&#39;([^&]*)&#39;\\)[^>]*>" + Regex.Escape(text) + "<");
			Assert.True(m.Success, "no postback for " + text);
			return PostBack(m.Groups[1].Value, m.Groups[2].Value);
		}

		/// <summary>Runs a module verb from its container's popup menu, the way its link posts back.</summary>
		public string Verb(string text)
		{
			foreach (Match menu in Regex.Matches(Html, "var Popup\\w+ = '(.*?)';"))
			{
				string links = HttpUtility.HtmlDecode(Regex.Unescape(menu.Groups[1].Value));
				Match m = Regex.Match(links, "__doPostBack\\('([^']+)','([^']*)'\\)\"[^>]*>" + Regex.Escape(text) + "<");
				if (m.Success)
					return PostBack(m.Groups[1].Value, m.Groups[2].Value);
			}
			throw new InvalidOperationException("no verb " + text);
		}

		public string LogIn(string user, string password)
		{
			Get("/");
			return Post("ctl00$ctl00$SkinContent$LoginModule$UserName", user,
				"ctl00$ctl00$SkinContent$LoginModule$Password", password,
				"ctl00$ctl00$SkinContent$LoginModule$LoginButton", "Log In");
		}

		string Send(string url, string form)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.CookieContainer = _cookies;
			if (form != null)
			{
				request.Method = "POST";
				request.ContentType = "application/x-www-form-urlencoded";
				byte[] data = Encoding.UTF8.GetBytes(form);
				using (Stream stream = request.GetRequestStream())
					stream.Write(data, 0, data.Length);
			}
			HttpWebResponse response;
			try
			{
				response = (HttpWebResponse)request.GetResponse();
			}
			catch (WebException ex)
			{
				response = (HttpWebResponse)ex.Response;
			}
			using (response)
			using (MemoryStream bytes = new MemoryStream())
			{
				response.GetResponseStream().CopyTo(bytes);
				Bytes = bytes.ToArray();
				Status = response.StatusCode;
				ContentType = response.ContentType;
				Url = response.ResponseUri.ToString();
				Html = Encoding.UTF8.GetString(Bytes);
			}
			return Html;
		}
	}
}
