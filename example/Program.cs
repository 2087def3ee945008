// A game's calls into the library, in the order a game makes them. On Windows, inside a UWP app,
// they reach the platform; elsewhere the first Windows Runtime call throws DllNotFoundException.
using System;
using System.Threading.Tasks;
using SeldaLor;
using SeldaLor.Models;

/// <summary>
/// Calls each of the library's managers once, awaiting each result and printing it: setup with an
/// app key, sign-in, a banner ad, a payment, sharing, the bubble, certification, an H5 game and a
/// rating check. Handlers are attached to the ad, asset and bubble events before the calls that can
/// raise them.
/// </summary>
internal static class Program
{
    private static async Task Main(string[] args)
    {
        // The first command-line argument is the app key; without arguments the literal key is
        // passed.
        var appKey = args.Length > 0 ? args[0] : "your-app-key";

        var setup = await ApplicationManager.SetupAsync(appKey, true);
        Console.WriteLine($"setup: {setup.ReturnValue} {setup.ErrorMessage}");

        var signIn = await AuthenticationManager.AuthenticateAsync();
        Console.WriteLine($"signed in: {AuthenticationManager.IsSignedIn}");

        // Subscribing before ShowAd means a click made while the banner is up reaches this
        // handler.
        AdvertisingManager.ClickBannerAdEvent += (s, e) => Console.WriteLine("banner clicked");
        // The await returns only when the ad's view model completes its completion source.
        var ad = await AdvertisingManager.ShowAd("banner-unit-id", AdType.Banner);
        Console.WriteLine($"ad: {ad.ReturnValue}");

        PaymentManager.AssetsChanged += (s, e) => Console.WriteLine($"assets changed: {e.GetAssetsCount()}");
        var paid = await PaymentManager.OpenPayChannelAsync(new PayCommand { GoodsKey = "goods-key", CallbackId = "callback-id" });
        Console.WriteLine($"paid: {paid.ReturnValue}");

        var shared = await SharingManager.OpenSharingChannelAsync(new SharingCommand { Title = "My game", LinkUrl = "https://game.example" });
        Console.WriteLine($"shared: {shared.ReturnValue}");

        BubbleManager.BubbleOpenCloseEvent += (s, open) => Console.WriteLine($"bubble open: {open}");
        BubbleManager.ShowBubble();

        var cert = await CertificationManager.OpenCertificationAsync();
        Console.WriteLine($"certified: {cert.ReturnValue}");

        H5GameManager.Start("https://game.example/h5/index.html");

        var rated = await ApplicationManager.IsRatingReviewedAsync();
        Console.WriteLine($"rated: {rated.ReturnValue}");
    }
}
