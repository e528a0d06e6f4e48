/*
 * Sends XML to HTTP endpoints and reads XML replies. Post gzips the serialized body and Get sends
 * none; both decode a gzip or deflate response before DerializeResponse turns the text into T, or
 * into the exception a FlowError reply carries. The async variants run these blocking calls on
 * tasks. ReturnSerializeAsync goes the other way, turning a task's result, or its failure as a
 * FlowError, into XML text.
 */
using System;
using System.Net;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using ElbeRix.Common;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Common.Errors; 

namespace ElbeRix.Flow.Common.Net4
{
	public static class HttpHelper
	{
	
	

		public static T Post<T, E>(string uri, E content, Guid? token = null)
		{
			var request = (HttpWebRequest)WebRequest.Create(uri);
			// replace gzip by gzip,deflate to have a fall back in case a errornous solution is send
			request.Headers [HttpRequestHeader.AcceptEncoding] = "gzip,deflate";
			// This declares the body gzip-compressed, which matches the GZipStream written below.
			request.Headers [HttpRequestHeader.ContentEncoding] = "gzip";
			// A null token sends no Token header at all.
			if (token.HasValue) request.Headers ["Token"] = token.Value.ToString();
			request.ContentType = "application/xml";
			request.Method = "POST";
			// The writer and GZipStream are disposed when the Write statement ends, flushing the
			// gzip trailer; MemoryStream.ToArray still works after that close.
			var mem = new MemoryStream();
				using (GZipStream gx = new GZipStream(mem, CompressionMode.Compress))
				using (var writer = new StreamWriter(gx, Encoding.UTF8))
				writer.Write (XmlSerializerEx.Serialize<E>(content));
			var buf = mem.ToArray ();
			// ContentLength is the compressed byte count, not the length of the XML text.
			request.ContentLength = buf.Length;
			using (var requestStream = request.GetRequestStream ()) {
				requestStream.Write(buf, 0, buf.Length);
			}
			using (var response = (HttpWebResponse)request.GetResponse())
				using (var responseStream = response.GetResponseStream()) {
				if (responseStream == null) throw new Exception ("Server did not return a result!");
				Stream input;
				// This is a case-insensitive substring test: a header containing "gzip" picks
				// GZipStream, "deflate" picks DeflateStream, and anything else reads the raw
				// stream.
				if (response.ContentEncoding.ToLower ().Contains ("gzip"))
					input = new GZipStream (responseStream, CompressionMode.Decompress);
				else if (response.ContentEncoding.ToLower ().Contains ("deflate"))
					input = new DeflateStream (responseStream, CompressionMode.Decompress);
				else
					input = responseStream;
				// The whole decoded body is read as text before parsing.
				return DerializeResponse<T> (new StreamReader (input).ReadToEnd ());
			}
		}

		public static Task<T> PostAsync<T, TE>(string uri, TE content, Guid? token = null)
		{
			// StartNew runs the blocking Post on a pool thread; any exception surfaces when the
			// task is awaited or its Result is read.
			return Task.Factory.StartNew (()=>Post<T,TE> (uri, content, token));
		}

		public static T Get<T>(string uri, Guid? token = null)
		{
			var request = (HttpWebRequest)WebRequest.Create(uri);
			// replace gzip by gzip,deflate to have a fall back in case a errornous solution is send
			request.Headers [HttpRequestHeader.AcceptEncoding] = "gzip,deflate";
			// Get sends no body, so there is no ContentEncoding header, unlike Post.
			if (token.HasValue) request.Headers ["Token"] = token.Value.ToString();
			request.ContentType = "application/xml";
			request.Method = "GET";
			using (var response = (HttpWebResponse)request.GetResponse())
				using (var responseStream = response.GetResponseStream()) {
				if (responseStream == null) throw new Exception ("Server did not return a result!");
				Stream input;
				if (response.ContentEncoding.ToLower ().Contains ("gzip"))
					input = new GZipStream (responseStream, CompressionMode.Decompress);
				else if (response.ContentEncoding.ToLower ().Contains ("deflate"))
					input = new DeflateStream (responseStream, CompressionMode.Decompress);
				else
					input = responseStream;
				return DerializeResponse<T> (new StreamReader (input).ReadToEnd ());
			}
		}

		public static Task<T> GetAsync<T>(string uri, Guid? token = null)
		{
			return Task.Factory.StartNew (()=>Get<T> (uri, token));
		}



		/// <summary>
		/// Tries T first. If the text reads as a FlowError, its exception is thrown; otherwise the
		/// exception rethrown is the one from deserializing as T.
		/// </summary>
		public static T DerializeResponse<T>(string str)
		{
			try{
				return XmlSerializerEx.Deserialize<T>(str);
			}catch(Exception){
				// This is set only when the same text also parses as a FlowError; a failure in
				// that second parse is swallowed.
				Exception error = null;
				try{
					error = XmlSerializerEx.Deserialize<FlowError>(str).ToException();
				}catch{
				}
				if (error != null) throw error;
				// This rethrows the exception from deserializing as T, keeping its stack trace.
				throw;
			}
		}

		public static Task<string> ReturnSerializeAsync<T>(Func<Task<T>> func)
		{
			// The func is invoked right away on the calling thread; only the serialization waits
			// for the task.
			return ReturnSerializeAsync (func.Invoke ());
		}

		public static Task<string> ReturnSerializeAsync<T>(Task<T> t)
		{
			return t.ContinueWith (t2 => {
					try{
						// Reading Result throws an AggregateException when the task faulted or was
						// cancelled, which the next catch turns into an error reply.
						return XmlSerializerEx.Serialize<T>(t2.Result);
					}catch(AggregateException e){
						// Flatten unwraps nested aggregates, and only the first inner exception
						// becomes the FlowError.
						return XmlSerializerEx.Serialize<FlowError>(FlowError.ExceptionToError(e.Flatten().InnerExceptions.First()));
					}catch(Exception ex){
						// This catches failures in serializing the result itself.
						return XmlSerializerEx.Serialize<FlowError>(FlowError.ExceptionToError(ex));
					}
				});
		}

		public static Task GetStreamAsync(string uri, Stream outStream)
		{
			return Task.Factory.StartNew (() => {
				// This request never sends a Token header.
				var request = (HttpWebRequest)WebRequest.Create(uri);
				// replace gzip by gzip,deflate to have a fall back in case a errornous solution is send
				request.Headers [HttpRequestHeader.AcceptEncoding] = "gzip,deflate";
				request.ContentType = "application/xml";
				request.Method = "GET";
				using (var response = (HttpWebResponse)request.GetResponse())
					using (var input = response.GetResponseStream()) {
					Stream stream;
					if (response.ContentEncoding.ToLower ().Contains ("gzip"))
						stream = new GZipStream (input, CompressionMode.Decompress);
					else if (response.ContentEncoding.ToLower ().Contains ("deflate"))
						stream = new DeflateStream (input, CompressionMode.Decompress);
					else
						stream = input;
					// The decoded body is written into outStream at its current position;
					// outStream stays open for the caller.
					stream.CopyTo (outStream);
					stream.Close ();
				}
			});
		}


	}
}
