namespace Regie_Synchro2
{
  // Position and size of the main window and of the chrono, kept in download/forms_rem.txt.
  internal class Forms_Rem
  {
    public int main_top = 20;
    public int main_left = 20;
    public int main_width = 1006;
    public int main_height = 680;
    public int chrono_top = 0;
    public int chrono_left = 0;
    public int chrono_width = 0;
    public int chrono_height = 0;
    public int chrono_back_color = 0; // ARGB, 0 = couleur par défaut
    public int chrono_text_color = 0; // ARGB, 0 = couleur par défaut
  }
}
