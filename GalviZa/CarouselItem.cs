/*
 * Holds one carousel entry's title, image source and description text.
 */
using Xamarin.Forms;
using System;
using System.ComponentModel;


public class CarouselItem
{
    public string Title { get; set; }
    public ImageSource ImagePath { get; set; }
    public String Description { get; set; }
}
