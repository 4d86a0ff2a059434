/*
 * Reads an image file and posts its raw bytes to uploadUrl from a coroutine. The coroutine polls
 * the HttpClient tasks once a frame, so the main thread never waits on the network. On success it
 * takes data.link from the JSON reply and passes it to OnImgUploaded. A missing file or a failed
 * request is only logged.
 */
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Posts an image file to the image host and hands the returned link on.
/// </summary>
public class imgurUploader : MonoBehaviour
{
    public static imgurUploader instance;

    public string uploadUrl;

    public delegate string imageUploaded(string link);
    public imageUploaded OnImgUploaded;

    /// <summary>
    /// One client is shared by every instance and reused for each upload, rather than made per
    /// request.
    /// </summary>
    static readonly HttpClient client = new HttpClient();

    void Awake()
    {
        instance = this;
    }

    public void UploadImageFromFile(string path)
    {
        if (!File.Exists(path))
        {
            Debug.Log("Image not found: " + path);
            return;
        }
        StartCoroutine(upload(File.ReadAllBytes(path)));
    }

    IEnumerator upload(byte[] image)
    {
        HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, uploadUrl);
        request.Content = new ByteArrayContent(image);
        Task<HttpResponseMessage> send = client.SendAsync(request);
        while (!send.IsCompleted)
        {
            yield return null;
        }
        // Result is read only after IsFaulted has been ruled out, because reading Result of a
        // faulted task throws.
        if (send.IsFaulted || !send.Result.IsSuccessStatusCode)
        {
            Debug.Log("Image upload failed: " + (send.IsFaulted ? send.Exception.GetBaseException().Message : send.Result.StatusCode.ToString()));
            yield break;
        }
        Task<string> read = send.Result.Content.ReadAsStringAsync();
        while (!read.IsCompleted)
        {
            yield return null;
        }
        string link = JSON.Parse(read.Result)["data"]["link"].Value;
        Debug.Log("Image uploaded: " + link);
        if (OnImgUploaded != null)
        {
            OnImgUploaded(link);
        }
    }
}
