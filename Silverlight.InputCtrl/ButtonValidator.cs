/*
 * A Button that runs the registered validators before its click goes through. It validates either
 * every group or only the group named in GroupValidator, and calls the base click only when that
 * check passes. When the application resources hold no "__ValidatorManager.Context" entry, no
 * validation is done and the click always proceeds.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Silverlight.InputCtrl
{
   public class ButtonValidator : Button
    {
       /// <summary>
       /// When ValidateAllGroups is off, this value is passed to ValidatorManager.Validate as the
       /// group name; the default is the empty string.
       /// </summary>
       public static readonly DependencyProperty GroupValidatorProperty = DependencyProperty.Register("GroupValidator", typeof(String), typeof(ButtonValidator), new PropertyMetadata(""));
       public String GroupValidator { get { return (String)GetValue(GroupValidatorProperty); } set { SetValue(GroupValidatorProperty, value); } }


       public static readonly DependencyProperty ValidateAllGroupsProperty = DependencyProperty.Register("ValidateAllGroups", typeof(Boolean), typeof(ButtonValidator), new PropertyMetadata(false));
       public Boolean ValidateAllGroups { get { return (Boolean)GetValue(ValidateAllGroupsProperty); } set { SetValue(ValidateAllGroupsProperty, value); } }


       protected override void OnClick()
       {
           Boolean bOutput = true;
           //caso haja validators para serem verificados execute a acao. Senao passe apenas para executar o commando do Click do butao
           
            if (Application.Current.Resources.Contains("__ValidatorManager.Context"))
            {
                if (ValidateAllGroups)
                {
                    bOutput = ValidatorManager.ValidateAll();
                }
                else
                {
                    bOutput = ValidatorManager.Validate(GroupValidator);
                }                
            }

           // A failed validation swallows the click, so neither the Click handlers nor the base
           // click behaviour run.
           if (bOutput)
           {
               base.OnClick();
           }
       }
    }
}
