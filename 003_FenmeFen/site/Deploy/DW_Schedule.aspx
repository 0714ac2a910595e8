<%@ Page Language="c#" AutoEventWireup="false" Inherits="FenmeFen.VELVALIO.Web.DW_Schedule" %>
<%@ Register TagPrefix="wiz" TagName="Header" Src="wizheader.ascx" %>
<%@ Register TagPrefix="wiz" TagName="Footer" Src="wizfooter.ascx" %>
<html><head><title>Deployment Wizard</title></head>
<body><form runat="server">
<wiz:Header id="WizHeader1" runat="server" />
<asp:Table id="TableOptions" runat="server"><asp:TableRow><asp:TableCell>
<asp:RadioButtonList id="ScheduleType" runat="server" AutoPostBack="true" RepeatDirection="Horizontal"><asp:ListItem Value="OneTime">One time</asp:ListItem><asp:ListItem Value="Recurring">Recurring</asp:ListItem></asp:RadioButtonList>
</asp:TableCell></asp:TableRow></asp:Table>
<asp:Table id="OneTimeTable" runat="server">
<asp:TableRow><asp:TableCell>Date: <asp:Label id="OneTimeDate" runat="server" /><asp:Calendar id="OneTimeCalendar" runat="server" /></asp:TableCell></asp:TableRow>
<asp:TableRow><asp:TableCell>Time: <asp:DropDownList id="Hour" runat="server" AutoPostBack="true" />:<asp:DropDownList id="Minute" runat="server" AutoPostBack="true" /> <asp:DropDownList id="AMPM" runat="server" AutoPostBack="true" />
<asp:RadioButtonList id="HourPref1" runat="server" AutoPostBack="true" RepeatDirection="Horizontal"><asp:ListItem Value="12">12 hour</asp:ListItem><asp:ListItem Value="24">24 hour</asp:ListItem></asp:RadioButtonList></asp:TableCell></asp:TableRow>
</asp:Table>
<asp:Table id="ReoccurringTable" runat="server">
<asp:TableRow><asp:TableCell>
<asp:RadioButtonList id="Occurs" runat="server" AutoPostBack="true" RepeatDirection="Horizontal"><asp:ListItem Value="Daily">Daily</asp:ListItem><asp:ListItem Value="Weekly">Weekly</asp:ListItem><asp:ListItem Value="Monthly">Monthly</asp:ListItem></asp:RadioButtonList>
</asp:TableCell></asp:TableRow>
<asp:TableRow><asp:TableCell>
<asp:Table id="DailyFrequency" runat="server"><asp:TableRow><asp:TableCell>Every <asp:DropDownList id="NumDays" runat="server" /> day(s)</asp:TableCell></asp:TableRow></asp:Table>
<asp:Table id="WeeklyFrequency" runat="server"><asp:TableRow><asp:TableCell>Every <asp:DropDownList id="NumWeeks" runat="server" /> week(s) on
<asp:CheckBox id="Mon" runat="server" Text="Mon" /><asp:CheckBox id="Tue" runat="server" Text="Tue" /><asp:CheckBox id="Wed" runat="server" Text="Wed" /><asp:CheckBox id="Thur" runat="server" Text="Thu" /><asp:CheckBox id="Fri" runat="server" Text="Fri" /><asp:CheckBox id="Sat" runat="server" Text="Sat" /><asp:CheckBox id="Sun" runat="server" Text="Sun" /></asp:TableCell></asp:TableRow></asp:Table>
<asp:Table id="MonthlyFrequency" runat="server">
<asp:TableRow><asp:TableCell id="MonthlyDayOpt1" runat="server"><asp:RadioButton id="MonthlyDay1" runat="server" GroupName="MonthlyDay" AutoPostBack="true" /> Day <asp:DropDownList id="MonthlyDay_Day" runat="server" /> of every <asp:DropDownList id="MonthlyDay_Month" runat="server" /> month(s)</asp:TableCell></asp:TableRow>
<asp:TableRow><asp:TableCell id="MonthlyDayOpt2" runat="server"><asp:RadioButton id="MonthlyDay2" runat="server" GroupName="MonthlyDay" AutoPostBack="true" /> The <asp:DropDownList id="MonthlyDay_Week" runat="server" /> <asp:DropDownList id="MonthlyDay_LongDay" runat="server" /> of every <asp:DropDownList id="MonthlyDay_Month2" runat="server" /> month(s)</asp:TableCell></asp:TableRow>
</asp:Table>
</asp:TableCell></asp:TableRow>
<asp:TableRow><asp:TableCell>
<asp:RadioButtonList id="HourPref2" runat="server" AutoPostBack="true" RepeatDirection="Horizontal"><asp:ListItem Value="12">12 hour</asp:ListItem><asp:ListItem Value="24">24 hour</asp:ListItem></asp:RadioButtonList>
</asp:TableCell></asp:TableRow>
<asp:TableRow><asp:TableCell id="OccursOnceCell" runat="server"><asp:RadioButton id="OccursOnce" runat="server" GroupName="Frequency" AutoPostBack="true" /> Once at <asp:DropDownList id="Hour2" runat="server" AutoPostBack="true" />:<asp:DropDownList id="Minute2" runat="server" AutoPostBack="true" /> <asp:DropDownList id="AMPM2" runat="server" AutoPostBack="true" /></asp:TableCell></asp:TableRow>
<asp:TableRow><asp:TableCell id="OccursEveryCell" runat="server"><asp:RadioButton id="OccursEvery" runat="server" GroupName="Frequency" AutoPostBack="true" /> Every <asp:DropDownList id="OccursEveryNum" runat="server" /> <asp:DropDownList id="OccursEveryType" runat="server" />
from <asp:DropDownList id="Hour3" runat="server" AutoPostBack="true" />:<asp:DropDownList id="Minute3" runat="server" AutoPostBack="true" /> <asp:DropDownList id="AMPM3" runat="server" AutoPostBack="true" />
to <asp:DropDownList id="Hour4" runat="server" AutoPostBack="true" />:<asp:DropDownList id="Minute4" runat="server" AutoPostBack="true" /> <asp:DropDownList id="AMPM4" runat="server" AutoPostBack="true" /></asp:TableCell></asp:TableRow>
<asp:TableRow><asp:TableCell>Start date: <asp:Label id="StartDateTxt" runat="server" /><asp:Calendar id="StartDateCalander" runat="server" /></asp:TableCell></asp:TableRow>
<asp:TableRow><asp:TableCell>End date: <asp:Label id="EndDateTxt" runat="server" /> <asp:CheckBox id="NoEndDate" runat="server" AutoPostBack="true" Text="No end date" /><asp:Calendar id="EndDateCalander" runat="server" /></asp:TableCell></asp:TableRow>
</asp:Table>
<div style="display:none"><asp:Label id="DeployID" runat="server" /><asp:Label id="HelpLocation" runat="server" /><asp:Label id="ClockPrefTxt" runat="server" /></div>
<asp:Label id="DebugTxt" runat="server" />
<wiz:Footer id="WizFooter1" runat="server" />
</form></body></html>
