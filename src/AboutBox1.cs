using System.Reflection;
using System.Windows.Forms;

namespace Regie_Synchro2
{
  partial class AboutBox1 : Form
  {
    public AboutBox1()
    {
      InitializeComponent();
      Assembly assembly = Assembly.GetExecutingAssembly();
      // If the title attribute is absent, title is null and the caption reads just "À propos de ".
      string title = assembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title;
      Text = "À propos de " + title;
      lab_title.Text = title;
      lab_version.Text = "Version " + assembly.GetName().Version.ToString();
      lab_copyright.Text = assembly.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright;
      lab_description.Text = assembly.GetCustomAttribute<AssemblyDescriptionAttribute>()?.Description;
    }
  }
}
