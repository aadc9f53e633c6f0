<%@ Page Language="C#" %>
<script runat="server">
    // The server buttons call the control's own Start()/Stop(); both, like a status postback from
    // the client, raise StatusChange, which writes the status into the label.
    protected void StopMarquee(object sender, EventArgs e)
    {
        News.Stop();
    }

    protected void StartMarquee(object sender, EventArgs e)
    {
        News.Start();
    }

    protected void NewsStatusChange(object sender, AjaxControlToolkit.MarqueeStatusChangeEventArgs e)
    {
        Status.Text = "Status: " + News.Status;
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>AjaxControlToolkit example</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />

        <h2>Marquee</h2>
        <ajax:Marquee ID="News" runat="server" Text="Scrolling news: the marquee moves this text." Width="300px" Height="24px"
            BorderStyle="Solid" BorderWidth="1px" ScrollDelay="50" ScrollAmount="2" Paddind="2" PauseHover="true"
            MarqueeStartCommand="StartClient" MarqueeStopCommand="StopClient" MarqueePauseCommand="PauseClient"
            AutopostBackStatusChaned="true" OnStatusChange="NewsStatusChange" />
        <asp:Button ID="StartClient" runat="server" Text="Start" />
        <asp:Button ID="StopClient" runat="server" Text="Stop" />
        <asp:Button ID="PauseClient" runat="server" Text="Pause" />
        <asp:Button ID="StopServer" runat="server" Text="Stop() on the server" OnClick="StopMarquee" />
        <asp:Button ID="StartServer" runat="server" Text="Start() on the server" OnClick="StartMarquee" />
        <asp:Label ID="Status" runat="server" />

        <h2>BalloonToolTip</h2>
        <asp:Label ID="Tipped" runat="server" Text="Hover here for a balloon tip." />
        <ajax:BalloonToolTipExtender ID="Balloon" runat="server" TargetControlID="Tipped"
            BalloonHead="Balloon" BalloonText="A tip shown in a balloon beside the label." BalloonIcon="Information"
            BalloonColor="Yellow" ButtonClose="true" />

        <h2>TextCount</h2>
        <asp:TextBox ID="Notes" runat="server" TextMode="MultiLine" MaxLength="20" Rows="3" Columns="30" />
        <asp:Label ID="Count" runat="server" />
        <asp:Label ID="Mode" runat="server" />
        <ajax:TextCountExtender ID="NotesCount" runat="server" TargetControlID="Notes"
            CountControlID="Count" IndicatorKeyboardControlID="Mode" ShowAlert="true" />
    </form>
</body>
</html>
