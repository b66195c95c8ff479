// Stand-in for the DevExpress UI library (Mvvm): attributes that mark commands and POCO view models.
using System;

namespace DevExpress.Mvvm.DataAnnotations
{
    /// <summary>Marks a public method that is bound as the command "&lt;Method&gt;Command".</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
    }

    /// <summary>Marks a class whose virtual properties notify changes once made through ViewModelSource.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class POCOViewModelAttribute : Attribute
    {
    }
}
