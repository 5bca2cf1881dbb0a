/*
 * Tests that the licence, activation and validation services grant nothing when their server
 * refuses or has gone. RefusingServer gives a local endpoint that turns requests down.
 * LicenseService is made to call it, and its results are read directly, through SKUVM, and through
 * DispatchValidation. The activation test checks that StreamLogInService completes only after
 * ValidationService has run, and stays logged out.
 */
using System.Text.RegularExpressions;
using DravaFen.Features.Cloud;
using DravaFen.Services;
using DravaFen.ViewModels;
using SoldeNia.Standard.Models;
using SoldeNia.WPF.Infrastructure.Licensing;
using Stubs.Licensing;
using Xunit;

namespace DravaFen.Tests.Licensing;

public class LicensingTests
{
    [Fact]
    public void ARefusedLicence_LeavesTheGrantsClosed_AndValidationNotValid()
    {
        using RefusingServer server = new();
        LicenseService licence = new(new Uri(server.Address));
        SKUVM sku = new(licence);

        // The server is called before any grant is read; the callback runs at once, since its
        // result is read straight after.
        licence.ApplicationCallsServer();
        ValidationResult validation = null;
        licence.DispatchValidation((s, result) => validation = result);

        Assert.False(sku.IsValidLaunchCode);
        Assert.Equal(0, sku.NumberOfChannels);
        Assert.False(sku.AllowEdgeStreaming);
        Assert.False(validation.IsValid);
        // The regex drops everything after the last digit, so IDPValidation must start with the
        // client's address.
        Assert.Equal("127.0.0.1", Regex.Replace(licence.IDPValidation, "[^0-9]*$", ""));
    }

    [Fact]
    public async Task ARefusedActivation_StartsNoValidation_AndARefusedValidation_LeavesTheStreamLoginOut()
    {
        using RefusingServer activationServer = new();
        using RefusingServer validationServer = new();
        ActivationService activation = new(new Uri(activationServer.Address), null, 1, new StreamCheck());
        ValidationService validation = new(new Uri(validationServer.Address), new StreamCheck());
        StreamLogInService login = new(activation, validation);
        string loggedIn = null;
        login.LoggedIn += (s, group) => loggedIn = group;
        activation.ActivationCode = "CODE-1";

        ActivationResult activated = await activation.ActivateAsync();

        Assert.False(activated.IsActivated);
        Assert.False(activation.IsActivated);
        // A failed activation starts no validation, so the login is not marked complete.
        Assert.False(login.IsValidationComplete);

        await validation.ValidateAsync();

        Assert.False(validation.IsValid);
        Assert.True(login.IsValidationComplete);
        Assert.False(login.IsValidated);
        Assert.Null(login.GroupId);
        Assert.Null(loggedIn);
    }

    // The locator reads the client's address from IDPValidation.
    [Fact]
    public void AnUnreachableLicenceServer_GrantsNothing_AndTheAddressStaysAnAddress()
    {
        RefusingServer server = new();
        LicenseService licence = new(new Uri(server.Address));
        licence.ApplicationCallsServer();
        // The server is disposed after the first call, so the later check finds nothing; the
        // grants stay at zero and the address from the first call remains.
        server.Dispose();

        licence.TriggerFunctionalityCheck();

        Assert.False(licence.IsValidLaunchCode);
        Assert.Equal(0, licence.NumberOfChannels);
        Assert.Equal("127.0.0.1", Regex.Replace(licence.IDPValidation, "[^0-9]*$", ""));
    }
}
